// Stand-in for the MiniJSON and CodeStage.AntiCheat.ObscuredTypes libraries: the scripts import
// these namespaces ("using" only) and call none of their members, so they hold nothing. A namespace
// without a type does not reach another assembly, so each holds one internal marker class.
namespace MiniJSON
{
    internal static class NamespaceMarker
    {
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class NamespaceMarker
    {
    }
}
