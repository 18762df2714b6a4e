/*
 * Stand-in for framework namespaces that the code imports with a using but takes no type from:
 * a namespace exists for the compiler only once it holds a type, so each holds an empty marker.
 */
namespace Svelto.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.ECS
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.Observer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.ObserverPattern
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.ObserversPlus
{
    internal static class NamespaceMarker
    {
    }
}

namespace Svelto.Tasks.ExtraLean
{
    internal static class NamespaceMarker
    {
    }
}
