// Stand-in for spine-unity (Spine.Unity.MeshGenerator): builds a skeleton's mesh; named by
// MeshGeneratorBuffers in src/Spine. With no art there is no mesh to build.
namespace Spine.Unity
{
    public class MeshGenerator
    {
    }
}
