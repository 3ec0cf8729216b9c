// Stand-in for the Spine runtime (Spine.AtlasPage): a texture page of an atlas, named by the
// TextureLoader interface in src/Spine.
namespace Spine
{
    public class AtlasPage
    {
    }
}
