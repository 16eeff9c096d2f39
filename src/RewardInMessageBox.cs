/*
 * Shows one reward slot in a message box: an icon, a formatted count and a click that opens item
 * details. SetupButton must run first. It stores the item index and count that the properties and
 * click handler read, picks the icon, colours the count and activates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardInMessageBox : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text countText;

    /// <summary>
    /// Multiplying by 0.95 scales alpha too, giving (0.95, 0.95, 0.95, 0.95).
    /// </summary>
    private Color activeColor = Color.white * 0.95f;
    private Color defaultColor = new Color(1f, 0.815f, 0.537f);
    /// <summary>
    /// Starts at int.MinValue so a click before SetupButton fails the index &gt;= 0 check and opens
    /// nothing.
    /// </summary>
    private int index = int.MinValue;
    private int count;

    public int TovarIndex
    {
        get
        {
            return index;
        }
    }

    public int TovarCount
    {
        get
        {
            return count;
        }
    }

    public void SetupButton(int tovarIndex, int tovarCount, bool hilightGreen = false)
    {
        index = tovarIndex;
        count = tovarCount;
        // Indices -2 and -200 skip the Tovars list and use the Piastr_Icon sprite. Any other value
        // must be a valid index into Tovars, or the lookup throws.
        if (tovarIndex == -2 || tovarIndex == -200)
        {
            icon.sprite = H_Notify.singletone.Piastr_Icon;
        }
        else
        {
            Tovar towar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];

            icon.sprite = ConfigPanel.GetIconTovar(towar);
        }
        countText.text = M_Event_ResultWin.GetAmmountChangeString(count);
        // Without hilightGreen the count uses defaultColor, so a reused slot loses an earlier
        // green highlight.
        countText.color = hilightGreen ? Color.green : defaultColor;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Disables current object
    /// </summary>
    public void DisableReward()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows hint window if reward is tovar
    /// </summary>
    public void OnClickReward()
    {
        ShowAdditionalTovarInformation();
    }

    /// <summary>
    /// Sets status of icon to active(icon is lighted)
    /// </summary>
    public void SetStatusToActive()
    {
        icon.color = activeColor;
    }

    private void ShowAdditionalTovarInformation()
    {
        // Negative indices, including -2 and -200, have no item entry, so only item rewards open
        // the details window, which receives the stored count.
        if (index >= 0)
        {
            Tovar towar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];

            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(
                -1, -1, -1, -1, -1, towar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false,
                false, false, false, false, true, false, false, false, true, false, false,
                AWE_global.SlotType.NONE, false, false, false, count, null, false, false);
        }
    }
}
