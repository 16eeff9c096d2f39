/*
 * Inspector component holding an achievement's iOS identifier, returned by GetAchievementId, and a
 * DLC requirement flag.
 */
using UnityEngine;

public class AchievementDescriptor : MonoBehaviour
{
    [SerializeField] string IosId;
    [SerializeField, HideInInspector] private string AndroidId;

    public bool isDlc3Required;

    public string GetAchievementId()
    {
        return IosId;
    }

}
