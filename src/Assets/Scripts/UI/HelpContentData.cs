/*
 * Inspector-configured list of help rows, each with an icon, a localisation key for its text, a
 * layout direction and optional separators above and below; HelpContentMobile turns each row into
 * one panel.
 */
using System;
using UnityEngine;

public class HelpContentData : MonoBehaviour
{
    [Serializable]
    public class HelpContentDataRow
    {
        [SerializeField] private Sprite defaultImageSprite;
        [SerializeField] private Sprite ruImageSprite;
        [SerializeField] private string textLocId;
        /// <summary>
        /// Default 73 by 73 size becomes both the minimum and the preferred layout size of the
        /// image.
        /// </summary>
        [SerializeField] private Vector2 imageSize = new Vector2(73, 73);
        [SerializeField] private bool isHorizontal;
        [SerializeField] private bool showTopSeparator;
        [SerializeField] private bool showBottomSeparator;

        public Sprite ImageSprite
        {
            get
            {
                // Uses the Russian sprite only when the saved language is Russian and one is
                // assigned; otherwise returns the default sprite, which may be unset, and then the
                // panel's image is hidden.
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.language == GameLanguage.Russian && ruImageSprite)
                {
                    return ruImageSprite;
                }
                return defaultImageSprite;
            }
        }
        public string TextLocId { get { return textLocId; } }
        public Vector2 ImageSize { get { return imageSize; } }
        public bool IsHorizontal { get { return isHorizontal; } }
        public bool ShowTopSeparator { get { return showTopSeparator; } }
        public bool ShowBottomSeparator { get { return showBottomSeparator; } }
    }

    [SerializeField] private HelpContentDataRow[] dataRows;

    public HelpContentDataRow[] DataRows
    {
        get { return dataRows; }
    }
}
