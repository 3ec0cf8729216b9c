// Stand-in for TextMesh Pro (TMPro.TextAlignmentOptions): the text alignments the game sets.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        MidlineLeft,
        MidlineRight
    }
}
