// Stand-in for the Google Play OBB downloader plugin. The expansion folder is the setting OBB_PATH (environment,
// read on each call, default <temp>/obb; EngineLoop.Reset restores its process-start value). FetchOBB stands for
// the store's download into that folder: it only counts the requests (fetchCount); a test puts main.obb there.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static int fetchCount;
	static string startPath;

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return EngineLoop.Setting("OBB_PATH", Path.Combine(Path.GetTempPath(), "obb"));
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath + "/main.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath + "/patch.obb");
	}

	static string Existing(string path)
	{
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		fetchCount++;
	}

#pragma warning disable CA2255
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void HookReset()
	{
		startPath = Environment.GetEnvironmentVariable("OBB_PATH");
		EngineLoop.Resetting += delegate {
			Environment.SetEnvironmentVariable("OBB_PATH", startPath);
			fetchCount = 0;
		};
	}
#pragma warning restore CA2255
}
