/*
 * Builds a help view: SetData adds, for each HelpContentData row in order, an optional top
 * separator, a cloned HelpPanel set up from the row, and an optional bottom separator, all into
 * one vertical layout. Disabling the object destroys everything that was added, so the next
 * SetData starts from an empty list.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpContentMobile : RectTransformMonoBehaviour
{
    [SerializeField] private HelpPanel helpPanelPrefab;
    [SerializeField] private RectTransform helpPanelSeparatorPrefab;
    [SerializeField] private VerticalLayoutGroup verticalPanel;

    private const float HelpPanelSpacing = 10f;

    public void SetData(HelpContentData data)
    {
        foreach (var dataRow in data.DataRows)
        {
            if (dataRow.ShowTopSeparator)
            {
                AddSeparator();
            }

            var helpPanel = Instantiate(helpPanelPrefab);
            helpPanel.gameObject.SetActive(true);
            // Parented without worldPositionStays set to false, so the next line resets the scale
            // to one.
            helpPanel.transform.SetParent(verticalPanel.transform);
            helpPanel.transform.localScale = Vector3.one;

            if (dataRow.ImageSprite)
            {
                helpPanel.Image.sprite = dataRow.ImageSprite;
                // Setting both minimum and preferred sizes keeps the layout from shrinking the
                // image below the row's size.
                helpPanel.ImageLE.minWidth = helpPanel.ImageLE.preferredWidth = dataRow.ImageSize.x;
                helpPanel.ImageLE.minHeight = helpPanel.ImageLE.preferredHeight = dataRow.ImageSize.y;
            }
            else
            {
                helpPanel.Image.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(dataRow.TextLocId))
            {
                helpPanel.Text.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(dataRow.TextLocId));
            }
            else
            {
                helpPanel.Text.gameObject.SetActive(false);
            }

            // Horizontal rows put image and text side by side, centred vertically, with
            // left-aligned text; vertical rows stack them, centred at the top; children are not
            // force-expanded, so they keep their preferred sizes.
            if (dataRow.IsHorizontal)
            {
                var hlg = helpPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
                hlg.childForceExpandHeight = hlg.childForceExpandWidth = false;
                hlg.spacing = HelpPanelSpacing;
                helpPanel.Text.alignment = TextAnchor.MiddleLeft;
                hlg.childAlignment = TextAnchor.MiddleLeft;
            }
            else
            {
                var vlg = helpPanel.gameObject.AddComponent<VerticalLayoutGroup>();
                vlg.childForceExpandHeight = vlg.childForceExpandWidth = false;
                vlg.spacing = HelpPanelSpacing;
                helpPanel.Text.alignment = TextAnchor.UpperCenter;
                vlg.childAlignment = TextAnchor.UpperCenter;
            }

            if (dataRow.ShowBottomSeparator)
            {
                AddSeparator();
            }
        }
    }

    private void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable through this loop.
        for (int i = 0; i < verticalPanel.transform.childCount; i++)
        {
            Destroy(verticalPanel.transform.GetChild(i).gameObject);
        }
    }

    private void AddSeparator()
    {
        var helpPanelSeparator = Instantiate(helpPanelSeparatorPrefab);
        helpPanelSeparator.gameObject.SetActive(true);
        helpPanelSeparator.SetParent(verticalPanel.transform, false);
    }
}
