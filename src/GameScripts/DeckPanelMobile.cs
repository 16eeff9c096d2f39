/*
 * A deck area for one crew state. Dropping a crewman from another state moves one unit of that
 * rank from its old state's item to the item for this panel's state, then refreshes the team view.
 */
using UnityEngine;

[RequireComponent(typeof(AcceptDrop))]
public class DeckPanelMobile : BaseMonoBehaviour
{
    [SerializeField]
    private TeamManageShipMobile teamManageShipMobile;

    [SerializeField]
    private CrewmanShipMobile.States teamState;

    public void OnDropped(Drag obj)
    {
        var crewman = obj.ExtraData.GetComponent<CrewmanShipMobile>();
        // Drops onto the crewman's own state do nothing; a -1 index on either side, e.g. a Wounded
        // crewman or a target state with no item, cancels the move.
        if (crewman.State != teamState)
        {
            var fromTovarIndex = ConfigTeamMobile.Instance.GetCrewmanTovarIndex(crewman);
            if (fromTovarIndex != -1)
            {
                var toTovarIndex = ConfigTeamMobile.Instance.GetCrewmanTovarIndex(crewman.Rank, teamState);
                if (toTovarIndex != -1)
                {
                    var profile = ConfigTeamMobile.Instance.Profile;

                    // Takes one unit from the old state's item and then adds one to the new
                    // state's item, so the total crew count stays the same.
                    profile.DecTowarUNIVERSAL(fromTovarIndex, 1, 0);
                    profile.AddTovarUNIVERSAL(toTovarIndex, 1, 0, false, true);

                    teamManageShipMobile.RefreshTeam();
                }
            }
        }
    }
}
