/*
 * Drives an idle fidget for a pirate figure. A timer fires every 0.25 to 0.95 seconds and may then
 * pick new random target angles for the body (Case) and head. Every frame, each applied underscore
 * angle is passed to H_math.Flow together with its target, and the results are written as local
 * rotations. Start shows or hides a nested child depending on the profile's map date or a town
 * event. Awake publishes the instance through the static singletone field, so the last instance to
 * wake is the one stored there.
 */
using UnityEngine;

public class PirateAnimation : MonoBehaviour
{

	void Awake()
	{
        singletone = this;   
	}

	public float caseRotationZ, caseRotationX, caseRotationY;
    public float headRotationX, headRotationY, headRotationZ;
    public float _caseRotationZ, _caseRotationX, _caseRotationY;
    public float _headRotationX, _headRotationY, _headRotationZ;
    public static PirateAnimation singletone;
    public Transform Case, Head;
    float ChangerBehav;
    public H_camera Camera;
    
    void Start()
    {
        bool day = false;
	    // Year is read from the map's day field and Mon from its month field, so each pair tested
	    // below is (day, month).
	    short Year = (short)SavesManager.Profile.map.day;
	    short Mon = (short)SavesManager.Profile.map.month;
		// The child is shown on four fixed day/month pairs, or when the current town event has
		// save index 2105.
		if ((Year == 8 && Mon == 8) || (Year == 22 && Mon == 2) || (Year == 1 && Mon == 3) || (Year == 29 && Mon == 10) || ((Events.Town_Event != null) && Events.Town_Event.SaveIndex == 2105))
		{
            day = true;
        }
		// The path expects the first child to have at least two children of its own.
		gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(day);
    }

    // Update is called once per frame
    void Update()
    {
            ChangerBehav += Time.deltaTime;
            if (ChangerBehav > 0.95f)
            {
                // The timer restarts somewhere between 0 and 0.7, so the next tick comes 0.25 to
                // 0.95 seconds later.
                ChangerBehav =  UnityEngine.Random.Range(0.0f, 0.7f);
                // Each axis rolls its own chance per tick: 17% for most axes, and 10% for body X
                // and head X.
                if (UnityEngine.Random.Range(0,100)<17)
                    caseRotationZ = UnityEngine.Random.Range(-9,18);
                if (UnityEngine.Random.Range(0,100)<10)
                    caseRotationX = UnityEngine.Random.Range(-10,4);
                if (UnityEngine.Random.Range(0,100)<17)
                    caseRotationY = UnityEngine.Random.Range(-4,4);
                
                
                if (UnityEngine.Random.Range(0,100)<10)
                    headRotationX = UnityEngine.Random.Range(25,-19);
                if (UnityEngine.Random.Range(0,100)<17)
                    headRotationY = UnityEngine.Random.Range(-10,10);
                if (UnityEngine.Random.Range(0,100)<17)
                    headRotationZ = UnityEngine.Random.Range(-50,50);
                
            }

            // Each underscore field is passed by reference with its target, so Flow updates the
            // applied angle in place every frame, even on frames when no new target was picked.
            H_math.Flow(ref _caseRotationZ,caseRotationZ, 8f,9.0F);
            H_math.Flow(ref _caseRotationX,caseRotationX, 9.0f,10.0F);
            H_math.Flow(ref _caseRotationY,caseRotationY, 9.0f,10.0F);
            H_math.Flow(ref _headRotationX,headRotationX, 5.0f,6.0F);
            H_math.Flow(ref _headRotationY,headRotationY, 5.0f,6.0F);
            H_math.Flow(ref _headRotationZ,headRotationZ, 4.0f,5.0F);
            // The null checks let the animation run with either transform unassigned.
            if (Case != null)
            Case.localRotation=  Quaternion.Euler(_caseRotationX, _caseRotationY, _caseRotationZ);
            if (Head != null)
            Head.localRotation = Quaternion.Euler(_headRotationX, _headRotationY, _headRotationZ);

    }
}
