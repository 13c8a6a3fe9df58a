// Stand-in for the UnityEngine.UI namespace (Unity's uGUI): the game imports it but uses none of its types.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}
