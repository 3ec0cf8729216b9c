// Stand-in for StrangeIoC: namespaces that game files import with `using` but take nothing from
// (strange.extensions.injector, .command.impl, .signal.impl, .observer.impl). A namespace exists in C#
// only if a type is declared in it, so each holds one empty internal class.

namespace strange.extensions.injector
{
	internal static class NamespaceMarker { }
}

namespace strange.extensions.command.impl
{
	internal static class NamespaceMarker { }
}

namespace strange.extensions.signal.impl
{
	internal static class NamespaceMarker { }
}

namespace strange.extensions.observer.impl
{
	internal static class NamespaceMarker { }
}
