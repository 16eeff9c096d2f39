using System.Collections;
using UnityEngine;

//This component is attached to each root sail as displayed in the hierarchy
//It handles the transition of the sail when changing between settings
public class Rank13Sail : MonoBehaviour
{
    [Header("Sail")]
    public SailType SailType = SailType.Squaresail;

    [Header("Status of sail")]
    //This is status of sail. Preset as set (full height)
    public SailStatus Status = SailStatus.Set;

    [Header("Meshes"), Tooltip("Mesh used to change from full to furled. Is swapped for furled mesh when at furled scale")]
    [SerializeField] GameObject SailFullPC;
    [SerializeField] GameObject SailFullMobile;
    [SerializeField] Cloth cloth;

    //This checks if a sail is changing, which triggers updates to the rigging displayed
    public bool changing;

    //Vectors to store sail heights
    //If left at zero they are taken from the sail's local position
    [Header("Yard Lift")]
    [SerializeField] Vector3 TopPosition = Vector3.zero;
    [SerializeField] Vector3 BottomPosition = Vector3.zero;
    /// <summary>
    /// Overwritten in Awake by GetSail, as is FullScale.
    /// </summary>
    private Vector3 FurledScale = new Vector3(1f, 1f, 0f);
    private Vector3 FullScale;
    [Header("PC Scales")]
    public Vector3 FullScale_PC;
    public Vector3 FurledScale_PC;
    [Header("Mobile Scales")]
    public Vector3 FullMobileScale = new Vector3(1f, 1f, 0.85f);
    public Vector3 FurledMobileScale = new Vector3(1f, 1f, 0.15f);
    public float TransitionTime = 10f;
    private float transitionTime = 10f;

    private Vector3 previousVector;
    private Vector3 scaleWithOutAcceleration = new Vector3(1f, 1f, 0.15f);
    private Vector3 currentScale;
    [Range(0f, 1f)]
    public float currentStatus = 1f;

    private Vector3 randomAcceleration;

    [Tooltip("Does this sail get set in battle configuration?")]
    public bool BattleSail;

    public GameObject SailFull { get { return SailFullPC; } }

    void Awake()
    {
        if (cloth != null)
        {
            // Cached before anything changes it, so SetAcceleration can restore it after a furled
            // sail has had it zeroed.
            randomAcceleration = cloth.randomAcceleration;
        }
        // If both positions are left at zero they end up equal, and the sail changes scale without
        // moving up or down.
        if (TopPosition == Vector3.zero)
        {
            TopPosition = transform.localPosition;
        }
        if (BottomPosition == Vector3.zero)
        {
            BottomPosition = transform.localPosition;
        }
        GetSail();
        //Assume that we're full sail, because we set the intial scale as full
        currentScale = FullScale;
    }

    //Picks the scales used for full and furled sails
    void GetSail()
    {
        FurledScale = FurledScale_PC;
        FullScale = FullScale_PC;
    }

    //Change status is externally called and starts the internal coroutine
    public void ChangeStatus(SailStatus _status)
    {
        // An interrupted transition leaves currentStatus where it was, so the new coroutine
        // carries on from that fraction instead of jumping.
        StopAllCoroutines();
        StartCoroutine(changeStatus(_status));
    }

    public void ImmediatelyFurlSail()
    {
        StopAllCoroutines();
        // Written directly because Update stops writing scale and position once currentStatus is
        // 0.
        SailFull.transform.localScale = FurledScale;
        transform.localPosition = BottomPosition;
        currentStatus = 0f;
        Status = SailStatus.Furled;
        ResetCloth();
    }

    public void ImmediatelySetAllSails()
    {
        StopAllCoroutines();
        SailFull.transform.localScale = FullScale;
        transform.localPosition = TopPosition;
        currentStatus = 1f;
        Status = SailStatus.Set;
        ResetCloth();
    }

    //This updates the cloth component with the external forces, creating natural movement with the current wind
    public void SetAcceleration(Vector3 externalAcceleration)
    {
        if (cloth != null)
        {
            //If the sail is set then it'll move in the wind
            if (Status == SailStatus.Set)
            {
                cloth.externalAcceleration = externalAcceleration;
                cloth.randomAcceleration = randomAcceleration;
            }
            //Otherwise the cloth is kept still
            else
            {
                cloth.randomAcceleration = Vector3.zero;
                cloth.externalAcceleration = Vector3.zero;
            }
        }
    }

    //This updates the scale and height of the sail from its current status
    void Update()
    {
        previousVector = SailFull.transform.localScale;

        // At exactly 0 the scale and position are left as they were, so the furled state written
        // by ImmediatelyFurlSail stays in place.
        if (currentStatus > 0f)
        {
            SailFull.SetActive(true);
            SailFull.transform.localScale = Vector3.Lerp(FurledScale, FullScale, currentStatus);
            //Sail mast height
            transform.localPosition = Vector3.Lerp(BottomPosition, TopPosition, currentStatus);
        }

        //Cloth updates when the mesh changes. Reset the cloth so it works
        if (previousVector != SailFull.transform.localScale)
        {
            ResetCloth();
        }
    }

    private void ResetCloth()
    {
        if (cloth != null)
        {
            // Turning the object and the cloth off and then on again makes the cloth start over
            // from the mesh at its new scale.
            SailFull.SetActive(false);
            cloth.enabled = false;
            SailFull.SetActive(true);
            cloth.enabled = true;
        }
    }

    //Coroutine that actually does the maths. We use the current percentage and transition time to adjust as if we were setting from where we were
    private IEnumerator changeStatus(SailStatus _status)
    {
        // A repeat request for the current status does nothing. A request during a transition
        // always goes ahead, because Status is then Setting.
        if (_status != Status)
        {

            changing = true;
            //Work out what point it is in and then use that as a percentage times by transition time
            //If 30% set it would take 30% set time to make it fully set. This stops errors over furling and setting over and over
            transitionTime = TransitionTime * currentStatus;
            if (_status == SailStatus.Set)
            {
                //To stop errors with update, set to Setting instead of set until complete
                Status = SailStatus.Setting;
                if (!changing)
                {
                    yield return new WaitForSeconds(0.5f);

                }
                while (transitionTime < TransitionTime)
                {
                    //Then use the apparent percentage to work out where we are from the transition times
                    currentStatus = transitionTime / TransitionTime;
                    transitionTime += Time.deltaTime;
                    //We can only resume again in the next frame, otherwise it would freeze the game till the end
                    yield return null;
                }
                // Snaps to the end value because the loop exits up to one frame past it.
                currentStatus = 1f;
            }
            if (_status == SailStatus.Furled)
            {
                // Furling also reports Setting, so SetAcceleration keeps the cloth still for the
                // whole of either transition.
                Status = SailStatus.Setting;

                if (!changing)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                while (transitionTime > 0)
                {
                    currentStatus = transitionTime / TransitionTime;
                    transitionTime -= Time.deltaTime;
                    yield return null;
                }
                currentStatus = 0f;
            }
            //Make sure the sail status is current
            Status = _status;
            changing = false;
        }
    }
}
