// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace: it must exist (src imports it)
// without a second ObscuredPrefs, so it holds only this marker.
namespace CodeStage.AntiCheat.Storage
{
	static class StorageNamespace
	{
	}
}
