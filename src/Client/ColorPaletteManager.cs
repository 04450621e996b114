using UnityEngine;

namespace Client
{
    public enum UIColorKey
    {
        ButtonNormal,
        ButtonHover,
        ButtonClick,
        ButtonDisabled
    }

    public class ColorPaletteManager : MonoBehaviour
    {
        [SerializeField] private Color buttonNormal;
        [SerializeField] private Color buttonHover;
        [SerializeField] private Color buttonClick;
        [SerializeField] private Color buttonDisabled;

        public void Initialize(Color normal, Color hover, Color click, Color disabled)
        {
            buttonNormal = normal;
            buttonHover = hover;
            buttonClick = click;
            buttonDisabled = disabled;
        }

        public Color GetColor(UIColorKey key)
        {
            return key switch
            {
                UIColorKey.ButtonHover => buttonHover,
                UIColorKey.ButtonClick => buttonClick,
                UIColorKey.ButtonDisabled => buttonDisabled,
                _ => buttonNormal
            };
        }
    }
}
