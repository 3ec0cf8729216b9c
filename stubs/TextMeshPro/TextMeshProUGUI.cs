// Stand-in for TextMesh Pro (TMPro.TextMeshProUGUI): TMP text drawn on a UI canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
