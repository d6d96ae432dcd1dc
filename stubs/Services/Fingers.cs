// Stand-in for Digital Ruby's Fingers touch gestures: only the DigitalRubyShared.Examples namespace is imported.
namespace DigitalRubyShared.Examples
{
    internal static class _NamespaceAnchor { }
}
