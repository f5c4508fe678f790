// Stand-in for UnityEngine.UI's Graphic, Image and Text: plain colour, sprite and text state (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0f, 1f); }

        public void SetNativeSize()
        {
            // Copies the sprite's pixel size as it is. Unity also scales it by the pixels-per-unit
            // ratio and sets anchorMax to anchorMin.
            if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private string m_Text = "";
        public Font font { get => m_Font; set => m_Font = value; }
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
