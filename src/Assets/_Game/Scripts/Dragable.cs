/*
 * Shows the info panel for sys_MyTovar with no slot links (all -1), slot type NONE and the item's
 * count taken from the saved profile.
 */
using UnityEngine;

public class Dragable : MonoBehaviour
{
    public Tovar sys_MyTovar;   

    public void ShowInfo()
    {
        ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, sys_MyTovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, SavesManager.Profile.GetTowarCountUNIVERSAL(sys_MyTovar._SysIndex, 0), null, true, false);
    }
}
