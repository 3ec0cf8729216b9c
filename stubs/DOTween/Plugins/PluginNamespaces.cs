// Stand-in for DOTween's plugin namespaces (DG.Tweening.Plugins, DG.Tweening.Plugins.Options):
// the game imports them but takes no type from them.
namespace DG.Tweening.Plugins
{
}

namespace DG.Tweening.Plugins.Options
{
}
