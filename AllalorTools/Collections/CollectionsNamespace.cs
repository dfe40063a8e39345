// The namespace AllalorTools.Collections: ScreenManager imports it but uses nothing from it,
// and a using directive needs the namespace to exist, so this empty type declares it.
namespace AllalorTools.Collections
{
    internal static class CollectionsNamespace
    {
    }
}
