// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: holders of what is drawn (nothing is rendered).
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        float _fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get => _text; set => _text = value ?? ""; }
        string _text = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
    }
}
