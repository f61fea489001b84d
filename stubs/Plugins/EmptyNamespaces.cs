// Stand-in for libraries the scripts only name in `using` lines (Facebook SDK, SA.Common.Models, Mad2D, MadCommons, Mad.Interaction, Variable): empty namespaces.
namespace Facebook.Unity { internal static class NamespaceMarker { } }
namespace SA.Common.Models { internal static class NamespaceMarker { } }
namespace Mad2D { internal static class NamespaceMarker { } }
namespace MadCommons { internal static class NamespaceMarker { } }
namespace Mad.Interaction { internal static class NamespaceMarker { } }
namespace Variable { internal static class NamespaceMarker { } }
