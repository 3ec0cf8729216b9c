// Stand-in for the Unity engine: UnityEngine.Renderer, SpriteRenderer and MeshRenderer. Nothing is
// drawn; they hold what is set on them.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }
}
