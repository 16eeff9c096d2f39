/*
 * Poses each junk sail between a start and a finish transform, weighted by the given value, where
 * 1 snaps exactly to the start pose.
 */
using UnityEngine;

public class JunkSails : SailsController {
    [SerializeField] private Transform[] ParusJunk;
    [SerializeField] private Transform[] ParusJunkFinPos;
    [SerializeField] private Transform[] ParusJunkStartPos;

    public override void SetSails(float shipSpeed) {
        if(shipSpeed == 1) {
            for(int i = 0; i < ParusJunk.Length; i++) {
                ParusJunk[i].localPosition = ParusJunkStartPos[i].localPosition;
                ParusJunk[i].localRotation = ParusJunkStartPos[i].localRotation;
            }
        } else {
            for(int i = 0; i < ParusJunk.Length; i++) {
                // Linear mix of the two positions, e.g. 0.25 gives a quarter start plus three
                // quarters finish; both pose arrays are indexed by ParusJunk, so each needs at
                // least that many entries.
                ParusJunk[i].localPosition = (ParusJunkStartPos[i].localPosition * shipSpeed) + (ParusJunkFinPos[i].localPosition * (1 - shipSpeed));
                ParusJunk[i].localRotation = Quaternion.Lerp(ParusJunkFinPos[i].localRotation, ParusJunkStartPos[i].localRotation, shipSpeed);
            }
        }
    }
}
