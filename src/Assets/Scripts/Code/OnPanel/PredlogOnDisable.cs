/*
 * On disable, recalculates ship parameters and refreshes available skill points, but only when the
 * player ship and config panel both exist.
 */
using UnityEngine;

public class PredlogOnDisable : MonoBehaviour
{
	void Start () 
	{
        
    }

    
    void OnDisable () 
	{
	    if (T_Core.MyShip!=null && ConfigPanel.Singleton!= null)
	    {
            ConfigPanel.CalculateShipParametrs(false, true);
            ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        }
	}
}
