// Stand-in for Unity Ads (UnityEngine.Advertisements): nothing is displayed; shown ads and the banner's
// state are recorded for the tests (shownCount, Banner.showing), and cleared by EngineLoop.Reset.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static int shownCount;

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show()
		{
			if (isInitialized)
				shownCount++;
		}

		public static class Banner
		{
			public static bool showing;

			public static void Show() { showing = true; }
			public static void Hide() { showing = false; }
		}

#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void HookReset()
		{
			EngineLoop.Resetting += delegate {
				isInitialized = false;
				shownCount = 0;
				Banner.showing = false;
			};
		}
#pragma warning restore CA2255
	}
}
