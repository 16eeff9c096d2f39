using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies ship-wide sail settings and draws running rigging between named child points.
/// </summary>
public class Rank13Ship : MonoBehaviour
{
    //Sails are managed by allSails
    public Rank13Sail[] allSails = new Rank13Sail[0];

    //Keeps track of which sail setting is currently applied
    private SailSetting currentSailSetting = SailSetting.Full;
    public SailSetting CurrentSailSetting { get { return currentSailSetting; } }
    [Tooltip("Sails to set for 'battle' condition. None and Full settings affect all sails.")]
    public List<Rank13Sail> BattleSails = new List<Rank13Sail>();

    //Running rigging
    //This is a simple way to show rigging without much work
    //It works as long as the reference points on the ship are well spread - they're just stretching lines between each point.
    [Header("Line Renderers")]
    [SerializeField] [Tooltip("Show running rigging")] bool showRunningLines = true;
    [SerializeField] [Tooltip("Line Renderer prefab")] GameObject lineRendererPrefab;
    //A parent object to add all lines to
    private GameObject lineParent;
    //The lines are updated each time the rigging changes, so we need to remember this
    private bool updateRopes;
    /// <summary>
    /// Built once in Start. Rigging points added later get no lines.
    /// </summary>
    private List<lineRenderer> linePoints = new List<lineRenderer>();
    [SerializeField] float lineDetail = 1f;

    void Start()
    {
        if (showRunningLines)
        {
            // By default this finds only active children, so a point that is inactive at Start
            // gets no lines.
            Transform[] childTransforms = GetComponentsInChildren<Transform>();
            List<lineObject> bones = new List<lineObject>();
            lineParent = new GameObject("Lines");
            lineParent.transform.parent = transform;
            lineParent.transform.position = transform.position;
            lineParent.transform.localPosition = Vector3.zero;
            lineParent.transform.localScale = Vector3.one;
            foreach (Transform child in childTransforms)
            {
                if (child.gameObject.name.Contains("Line_") || child.gameObject.name.Contains("LineB_") || child.gameObject.name.Contains("LineS_") || child.gameObject.name.Contains("LineL_"))
                {
                    //Split based on line type, then split again based on what we're after.
                    //eg. LineB_LB:LC|LS_LS|LI (sail start/end connection)
                    //or LineB_turnbuckle IE the root transform
                    string[] names = child.gameObject.name.Split('_');
                    if (names[1] != null)
                    {
                        lineObject bone = new lineObject(child.gameObject, names[1]);
                        //We skip 0 and 1, which are the tags 'line' + size/type
                        for (int i = 0; i < names.Length; i++)
                        {
                            //Any others are targets - we may only have one which is the base
                            if (i > 1)
                            {
                                bone.targets.Add(names[i]);
                            }
                        }
                        bones.Add(bone);
                    }
                }
            }
            //Go through each bone and start making lines
            foreach (lineObject bone in bones)
            {
                int targetTotal = bone.targets.Count;
                if (targetTotal > 0)
                {
                    foreach (string target in bone.targets)
                    {
                        // Every point whose name matches gets its own line, so duplicate names
                        // give duplicate lines. A target with no match gets no line.
                        foreach (lineObject subBone in bones)
                        {
                            //Match a bone to the target, then add a line between them
                            if (subBone.name == target)
                            {
                                GameObject line = Instantiate(lineRendererPrefab);
                                line.transform.parent = lineParent.transform;
                                line.transform.localScale = Vector3.one;
                                float slack = 0.05f;
                                //Set each ones slack - slack is visible curve from A to B
                                if (bone.lineItem.name.Contains("LineB"))
                                {
                                    slack = 0.10f;

                                }
                                else if (bone.lineItem.name.Contains("LineS"))
                                {
                                    slack = 0.15f;
                                }
                                else if (bone.lineItem.name.Contains("LineL"))
                                {
                                    {
                                        //This line is a straight beam, almost no curve required
                                        slack = 0.010f;
                                    }
                                }
                                lineRenderer lineObj = new lineRenderer(line.GetComponent<LineRenderer>(), lineParent.transform, bone.lineItem.transform, subBone.lineItem.transform, slack, lineDetail);
                                linePoints.Add(lineObj);
                            }
                        }
                    }
                }
            }
        }
    }

    //Various settings are used, which changes allSail setting in a for loop - allowing reuse of the coroutine and simplfying calling outside of this script
    public void SetAllSails()
    {
        for (int i = 0; i < allSails.Length; i++)
        {
            allSails[i].ChangeStatus(SailStatus.Set);
        }
        currentSailSetting = SailSetting.Full;
    }

    public void FurlAllSails()
    {
        for (int i = 0; i < allSails.Length; i++)
        {
            allSails[i].ChangeStatus(SailStatus.Furled);
        }
        currentSailSetting = SailSetting.Furled;
    }

    //This cycles through required sails and sets them. The rest of sails should be furled
    public void SetBattleSails()
    {
        // Furl must come first. Each battle sail's ChangeStatus then stops its furl coroutine. In
        // the reverse order the battle sails would be furled.
        FurlAllSails();
        for (int i = 0; i < BattleSails.Count; i++)
        {
            BattleSails[i].ChangeStatus(SailStatus.Set);
        }
        currentSailSetting = SailSetting.Battle;
    }

    public void ImmediatelyFurlAllSails()
    {
        for (int i = 0; i < allSails.Length; i++)
        {
            allSails[i].ImmediatelyFurlSail();
        }
        currentSailSetting = SailSetting.Furled;
    }

    public void ImmediatelySetAllSails()
    {
        for (int i = 0; i < allSails.Length; i++)
        {
            allSails[i].ImmediatelySetAllSails();
        }
        currentSailSetting = SailSetting.Full;
    }

    public void UpdateCloth(Vector3 acceleration)
    {
        foreach (var sail in allSails)
        {
            sail.SetAcceleration(acceleration);
        }
    }



    void Update()
    {
        // Lines are redrawn one frame after a sail reports changing. This gives one final redraw
        // after the last changing frame.
        if (updateRopes && showRunningLines)
        {
            //Update the parent - as we move with body, it's always left behind
            lineParent.transform.position = lineParent.transform.parent.transform.position;
            //Updates the line renderer linear interpolated lines
            for (int i = 0; i < linePoints.Count; i++)
            {
                linePoints[i].Update();
            }
            updateRopes = false;
        }
        for (int i = 0; i < allSails.Length; i++)
        {
            if (allSails[i].changing)
            {
                updateRopes = true;
                // One changing sail is enough to schedule a redraw, so the scan stops here.
                return;
            }
        }
    }
}

//Used for the initial map, not interesting
internal struct lineObject
{
    public GameObject lineItem;
    public string name;
    public List<string> targets;

    public lineObject(GameObject _lineItem, string _name)
    {
        lineItem = _lineItem;
        name = _name;
        targets = new List<string>();
    }
}

//The linerenderer script just connects the beginning transform with the end transform using a linear interpolation
//Slack changes the sag on the line - how slack it gets
//Line detail changes the amount of vertices for the line.
internal class lineRenderer
{
    public LineRenderer line;
    public int vertices = 7;
    public float slack = 0.05f;
    public Transform root;
    public Transform startTransform;
    public Transform endTransform;

    public lineRenderer(LineRenderer _line, Transform _root, Transform _start, Transform _end, float _slack, float _lineDetail)
    {
        slack = _slack;
        line = _line;
        root = _root;
        startTransform = _start;
        endTransform = _end;

        //To account for scaling in the ship - scale each others width, assuming equal scales
        line.startWidth *= _root.parent.localScale.magnitude;
        line.endWidth *= _root.parent.localScale.magnitude;

        line.transform.localPosition = Vector3.zero;

        if (_slack == 0)
        {
            line.positionCount = 2;
        }
        else
        {
            // At a distance of 5 with detail 1, this gives round(5 + 2) = 7 points. Zero slack
            // needs only the two end points.
            line.positionCount = (int)Mathf.Round(Vector3.Distance(_start.position, _end.position) * _lineDetail + 2f);
        }
        Update();
    }

    public void Update()
    {
        float val = (line.positionCount - 1);
        for (int i = 0; i < line.positionCount; i++)
        {
            Vector3 pointA = Vector3.Lerp(startTransform.position, endTransform.position, (i / val));
            // The sag peaks at the middle. With a distance of 5 and slack 0.1, the midpoint drops
            // 0.5.
            pointA.y -= Mathf.Sin(Mathf.PI * (i / val)) * (Vector3.Distance(startTransform.position, endTransform.position) * (slack));
            // Stored relative to root, so the line keeps its shape when the parent moves.
            line.SetPosition(i, root.InverseTransformPoint(pointA));
        }
    }
}
