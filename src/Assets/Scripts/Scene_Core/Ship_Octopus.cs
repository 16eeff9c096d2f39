/*
 * Plays an octopus that clings to a ship. It follows AttachTo each frame and raises its eight
 * child tentacles from 0.62 below their starting height. It holds for GoAway seconds, then lowers
 * them and destroys itself. On leaving, it clears the ship's OctoOnMe once and detaches. Sinking
 * effects are spawned at its position every 6 seconds, the first after 3.
 */
using System;
using UnityEngine;


public class Octopus : MonoBehaviour
{
    public GameObject AttachTo;
    public float GoAway;
    /// <summary>
    /// Sized 8, and Update reads children 0 to 7, so exactly eight children are expected.
    /// </summary>
    float[] upDownSpeed = new float[8];
    float[] upLimit = new float[8];
    float SinkinFX = 3;
    void Awake()
    {

        GoAway = 2;





         FirstFrameGoAway = true;
        for (int i=0;i<transform.childCount;i++)
        {    
            upDownSpeed[i] = UnityEngine.Random.Range(0.08f, 0.31f);


                GameObject g = transform.GetChild(i).gameObject;
            // The integer overloads give tentacles on the positive x side a yaw of 80 to 279
            // degrees, and the others -100 to 99.
            if (g.transform.localPosition.x > 0)
                g.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(80, 280), 0);
            else  g.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-100,100), 0);


            Vector3 v = g.transform.position;
            // The starting world height is the raise target; the tentacle starts 0.62 lower.
            upLimit[i] = v.y;
            v.y-=0.62f;
            g.transform.position = v;

            g.GetComponent<Animation>().Play();
            g.GetComponent<Animation>()["Take 001"].speed = (UnityEngine.Random.Range(0.11f, 0.18f));
            g.GetComponent<Animation>()["Take 001"].time = (UnityEngine.Random.Range(0, g.GetComponent<Animation>()["Take 001"].length));
            g.GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Once;

        }
    }
    // Use this for initialization
    void Start()
    {

        T_Core.MySelf.PutEpicWaterSplash(AttachTo.transform.position, 1.2f);

    }




    bool FirstFrameGoAway = true;
    // Update is called once per frame
    void Update()
    {


        SinkinFX -= Time.deltaTime;
        if (SinkinFX < 0)
        {
            T_Core.MySelf.PutSinkinFast(gameObject.transform.position);
            SinkinFX = 6;
        }
        if (AttachTo!=null) transform.position = AttachTo.transform.position;
    if (GoAway<0)
        {
            // FirstFrameGoAway makes the detach and the speed reroll happen only once per
            // departure.
            if (FirstFrameGoAway)
            {
                if (AttachTo != null)
                {
                    AttachTo.GetComponent<Ship>().OctoOnMe = null;
                    AttachTo = null;
                }


                FirstFrameGoAway = false;
                for (int i = 0; i < 8; i++)
                {
                    upDownSpeed[i] = UnityEngine.Random.Range(0.07f, 0.25f);
                    transform.GetChild(i).gameObject.GetComponent<Animation>()["Take 001"].speed = (UnityEngine.Random.Range(0.17f, 0.25f));
                }
            }


            bool FinishedAnimation = true;
            for (int i=0;i<8;i++)
            {
                GameObject g = transform.GetChild(i).gameObject;
                // This per-frame speed replaces the value set on the first departure frame.
                g.GetComponent<Animation>()["Take 001"].speed = (UnityEngine.Random.Range(0.2f, 0.25f));
                Vector3 v = g.transform.position;
                H_math.Fade(ref v.y, upLimit[i]-0.62f, upDownSpeed[i]*1.25f);
                g.transform.position = v;



                // A tentacle counts as sunk once it is within 0.01 of its target, upLimit minus
                // 0.62.
                if (upLimit[i]-0.61f < v.y)
                {
                    FinishedAnimation = false;
                }

            }



            if (FinishedAnimation)
            {
                // Returns at once so that nothing touches the destroyed object.
                DestroyImmediate(gameObject);
                return;
            }

        }
        else
        {

            // Kept true while counting down, so the first frame after GoAway drops below zero runs
            // the detach step.
            FirstFrameGoAway = true;
            GoAway -= Time.deltaTime;




            for (int i = 0; i < 8 ; i++)
            {
                GameObject g = transform.GetChild(i).gameObject;
                Vector3 v = g.transform.position;
                H_math.Fade(ref v.y,upLimit[i], upDownSpeed[i]);
                g.transform.position = v;

            }
            
            
        }
    }
}
