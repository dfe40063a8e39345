/*
 * Reads the app name, version name and free storage space through Android Java calls. Name and
 * version are fetched together on first request and cached in static fields, so one fetch fills
 * both getters, while free space is queried fresh on every call.
 */
using System;
using UnityEngine;

public static class NativeFunctions
{
	private static string bundle = string.Empty;
	private static string app = string.Empty;

	public static string GetBundleVersion()
	{
		// An empty cache triggers the fetch, and if Android hands back an empty string, each later
		// call fetches again.
		if ((bundle == string.Empty) && (string.IsNullOrEmpty(bundle)))
		{
			FetchAndroidInfos();
		}
		return bundle;
	}

	public static string GetApplicationName()
	{
		if ((app == string.Empty) && (string.IsNullOrEmpty(app)))
		{
			FetchAndroidInfos();
		}
		return app;
	}

	public static UInt64 GetStorageFreeSpace()
	{
		return (UInt64)GetFreeSpaceAndroid(); 
	}

	static long GetFreeSpaceAndroid()
	{
		long bytes_total = 0;
		using (AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath))
		{
			try
			{
				// getAvailableBytes is absent on older Android, so the catch multiplies block
				// count by block size, casting each to long first so the product can't overflow
				// int.
				bytes_total = statFs.Call<long>("getAvailableBytes");
			}
			catch (Exception)
			{
				bytes_total = (long)statFs.Call<int>("getAvailableBlocks") * (long)statFs.Call<int>("getBlockSize");
			}
		}
		return bytes_total;
	}

	static void FetchAndroidInfos()
	{
		using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var act = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var appContext = act.Call<AndroidJavaObject>("getApplicationContext"))
		{
			string package = appContext.Call<string>("getPackageName");
			using (var pm = act.Call<AndroidJavaObject>("getPackageManager"))
			{
				using (var appInfo = pm.Call<AndroidJavaObject>("getApplicationInfo", package, 0))
				using (var title = pm.Call<AndroidJavaObject>("getApplicationLabel", appInfo))
				{
					app = title.Call<string>("toString");
				}
				using (var version = pm.Call<AndroidJavaObject>("getPackageInfo", package, 0))
				{
					bundle = version.Get<string>("versionName");
				}
			}
		}
	}
}
