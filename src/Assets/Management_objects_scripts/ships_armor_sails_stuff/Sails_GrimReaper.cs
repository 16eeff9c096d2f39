/*
 * Each frame while the global map is hidden, turns wind direction and ship heading into a wind
 * vector for the cloth sails. It also turns speed requests into furl and set commands on
 * Rank13Ship. shipSpeed remembers the last state sent, so each command is issued only when the
 * state changes.
 */
using UnityEngine;

public class Sails_GrimReaper : SailsController {
    [SerializeField] private Ship ship;
    [SerializeField] private Rank13Ship shipSails;

    private ShipSpeed shipSpeed;
    private enum ShipSpeed {
        None,
        Stop,
        Half,
        Full
    }

    private Vector3 windAcceleretion = Vector3.zero;

    private void Update() {
        if(!NewGlobalMap.MapShowed) {
            float windDirection = ship.GetWindDirection();

            // Heading-to-wind difference normalized to 0..1: 0 when the heading equals the wind
            // direction, 1 when they are opposite.
            float delta = Mathf.Abs(Mathf.DeltaAngle(ship.Ship_RotationCurr360, windDirection) / 180);

            // Differences under 0.4 are cut to a fifth, e.g. 0.3 becomes 0.06, while 0.4 stays
            // 0.4, so the force jumps at that threshold.
            if(delta < 0.4f)
                delta *= 0.2f;

            // Magnitude ranges 0..3, so each wind component below is at most 30 in size.
            float magnitude = Mathf.Lerp(0, 3f, delta);

            windAcceleretion.x = H_math.GRADsin(windDirection - 15) * 10 * magnitude;
            windAcceleretion.z = H_math.GRADcos(windDirection - 15) * 10 * magnitude;
            shipSails.UpdateCloth(windAcceleretion);
        }
    }

    public void ForceFurlAllSails() {
        shipSails.ImmediatelyFurlAllSails();
    }

    /// <summary>
    /// A value of exactly 0 or 1 first furls or sets the sails instantly, but only when the current
    /// sail setting differs. The ship's target speed then chooses an animated change. Any other
    /// value skips the instant step.
    /// </summary>
    public override void SetSails(float value) {
        if(value == 0) {
            if(shipSpeed != ShipSpeed.Stop) {
                if(shipSails.CurrentSailSetting != SailSetting.Off) {
                    shipSails.ImmediatelyFurlAllSails();
                    shipSpeed = ShipSpeed.Stop;
                }
            }
        } else if(value == 1) {
            if(shipSpeed != ShipSpeed.Full) {
                if(shipSails.CurrentSailSetting != SailSetting.Full) {
                    shipSails.ImmediatelySetAllSails();
                    shipSpeed = ShipSpeed.Full;
                }
            }
        }


        // Exact float matches: only target speeds 0, 0.5 and 1 act, and any other speed leaves the
        // sails as they are.
        if(ship.Ship_TargetSpeed == 0f) {
            if(shipSpeed != ShipSpeed.Stop) {
                shipSails.FurlAllSails();
                shipSpeed = ShipSpeed.Stop;
            }
        } else if(ship.Ship_TargetSpeed == 0.5f) {
            if(shipSpeed != ShipSpeed.Half) {
                shipSails.SetBattleSails();
                shipSpeed = ShipSpeed.Half;
            }
        } else if(ship.Ship_TargetSpeed == 1f) {
            if(shipSpeed != ShipSpeed.Full) {
                shipSails.SetAllSails();
                shipSpeed = ShipSpeed.Full;
            }
        }
    }
}
