/*
 * A crew figure in the team UI that holds a rank and a state. It shows an "X n" count or free
 * text, rank stars, and an action button whose visibility follows the upgrade or heal flags.
 * Clicks are forwarded through static events, so a single listener handles every figure. Both
 * events start with empty handlers, so raising them needs no null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanShipMobile : RectTransformMonoBehaviour
{
    /// <summary>
    /// ConfigTeamMobile maps only the first three states to rank items; the other states have no
    /// item there.
    /// </summary>
    public enum States
    {
        Paru,
        Aboard,
        Canon,
        Wounded,
        InTavern,
        Hirable,
        Upgrading,
    }

    [SerializeField]
    private int rank;

    [SerializeField]
    private States state;
    public States State { get { return state; } set { state = value; } }

    [SerializeField]
    private Image bodyImage;
    public Image BodyImage { get { return bodyImage; } }

    [SerializeField]
    private Button actionButton;

    [SerializeField]
    private Text actionButtonText;

    [SerializeField]
    private Transform rankPanel;

    [SerializeField]
    private Transform textParent;
    [SerializeField]
    private Text text;

    [SerializeField]
    private LayoutElement starPrefab;

    public static event Action<CrewmanShipMobile> ActionButtonClicked = (sender) => { };
    public static event Action<CrewmanShipMobile> BodyButtonClicked = (sender) => { };

    private int count;
    /// <summary>
    /// Setting Count writes e.g. "X 3" and shows the text panel; Text overwrites the same label.
    /// </summary>
    public int Count { get { return count; } set { count = value; text.text = "X " + Count; textParent.gameObject.SetActive(true); } }
    public string Text { get { return text.text; } set { text.text = value; textParent.gameObject.SetActive(true); } }

    public string ActionButtonText { get { return actionButtonText.text; } set { actionButtonText.text = value; } }

    public Transform ActionButton { get { return actionButton.transform; } }

    public int Rank { get { return rank; } }

    private bool showRank;

    /// <summary>
    /// Setting true rebuilds the stars: rank 5 gets a single star at double size, and lower ranks
    /// get one star per rank, so rank 3 gets three stars.
    /// </summary>
    public bool ShowRank
    {
        get { return showRank; }
        set
        {
            showRank = value;
            rankPanel.gameObject.SetActive(ShowRank);
            if (ShowRank)
            {
                for (int childI = 0; childI < rankPanel.childCount; childI++)
                {
                    Destroy(rankPanel.GetChild(childI).gameObject);
                }
                if (Rank == 5)
                {
                    var star = Instantiate(starPrefab);

                    star.preferredHeight = star.preferredHeight * 2;
                    star.preferredWidth = star.preferredWidth * 2;

                    star.transform.SetParent(rankPanel, false);
                }
                else
                {
                    for (int starI = 0; starI < Rank; starI++)
                    {
                        Instantiate(starPrefab).transform.SetParent(rankPanel, false);
                    }
                }
            }
        }
    }

    private bool canUpgrade;
    public bool CanUpgrade { get { return canUpgrade; } set { canUpgrade = value; actionButton.gameObject.SetActive(CanUpgrade); } }

    /// <summary>
    /// The button is shown only for Wounded figures; the getter reports the button's own active
    /// state, also only for Wounded.
    /// </summary>
    public bool CanHeal { get { return State == States.Wounded && actionButton.gameObject.activeSelf; } set { actionButton.gameObject.SetActive(value && State == States.Wounded); } }

    /// <summary>
    /// One more XP point than the current rank, so rank 2 needs 3.
    /// </summary>
    public int XpPointsForUpgrade { get { return Rank + 1; } }

    public void ActionButtonClick()
    {
        ActionButtonClicked(this);
    }

    /// <summary>
    /// Hides the button, the stars and the text without changing the ShowRank or CanUpgrade flags.
    /// </summary>
    public void HideControls()
    {
        actionButton.gameObject.SetActive(false);
        rankPanel.gameObject.SetActive(false);
        textParent.gameObject.SetActive(false);
    }

    public void BodyButtonClick()
    {
        BodyButtonClicked(this);
    }
}
