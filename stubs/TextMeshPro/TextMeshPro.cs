// Stand-in for TextMesh Pro (TMPro.TextMeshPro): TMP text drawn in the world (not on a canvas).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
