// Stand-in for TextMesh Pro (TMPro.TMP_Text): the base of TMP text components, a UI graphic that
// holds its text, font size and alignment (colour comes from Graphic).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; }

        public float fontSize { get; set; }

        public TextAlignmentOptions alignment { get; set; }
    }
}
