// Stands in for the UnityEngine.UIElements namespace, which src/ imports (Field/UI/HotTipsUI.cs) without using
// anything from it; an internal type makes the namespace exist.
namespace UnityEngine.UIElements
{
	internal static class NamespaceAnchor
	{
	}
}
