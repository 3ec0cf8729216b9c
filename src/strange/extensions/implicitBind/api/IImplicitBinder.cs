/*
 * Declares a scan over given namespaces for annotated classes, with a settable Assembly.
 */
namespace strange.extensions.implicitBind.api
{
    public interface IImplicitBinder
    {
        void ScanForAnnotatedClasses(params string[] usingNamespaces);
        System.Reflection.Assembly Assembly { get; set; }
    }
}
