/*
 * Heals the unarmed player standing within 0.1 units of this object and, in free exploration,
 * offers the exit-to-ship button there. activeBtnExit makes showing the button and unlocking the
 * cursor happen once per visit. Leaving the spot or drawing a weapon hides the button and relocks
 * the cursor, also once.
 */
using UnityEngine;

public class HealHero : MonoBehaviour
{
    private bool activeBtnExit;

    private void Start()
    {
    }

    private void Update()
    {
        float sqrMagnitude = (Explore.Singletone.Personague.position - base.transform.position).sqrMagnitude;
        if (!Explore.Singletone.Weapon)
        {
            if (sqrMagnitude < 0.01f)
            {
                // If the black screen is up on arrival the flag is still set, so the button stays
                // hidden until the player leaves and comes back.
                if (!this.activeBtnExit && Explore.Singletone.FREE_EXPLORE)
                {
                    this.activeBtnExit = true;
                    if (!H_blackScreen.singletone.gameObject.activeSelf)
                    {
                        Explore.Singletone.ExitToShipFromFreeLanding.SetActive(true);
                        H_input.Show_Cursor();
                        Cursor.lockState = CursorLockMode.None;
                    }
                }
                if (Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
                {
                    // Shows the cursor again if it was hidden while the button is open.
                    if (H_input.HideCursor)
                    {
                        H_input.Show_Cursor();
                        Cursor.lockState = CursorLockMode.None;
                    }
                }
                // Adds 3 HP per second to the UI slider while the player is in range.
                Explore.Singletone.UI_HP.value += 3f * Time.deltaTime;
                return;
            }
            if (this.activeBtnExit && Explore.Singletone.FREE_EXPLORE)
            {
                this.activeBtnExit = false;
                Explore.Singletone.ExitToShipFromFreeLanding.SetActive(false);
                H_input.Hide_Cursor();
                Cursor.lockState = CursorLockMode.Locked;
                return;
            }
        }
        else if (this.activeBtnExit && Explore.Singletone.FREE_EXPLORE)
        {
            this.activeBtnExit = false;
            Explore.Singletone.ExitToShipFromFreeLanding.SetActive(false);
            H_input.Hide_Cursor();
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
