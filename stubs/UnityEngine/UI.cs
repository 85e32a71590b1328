// Stand-in for the Unity engine: UnityEngine.UI (uGUI). The scripts only import the namespace.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}
