/*
 * Captures Screenshot.png on Start and builds that file's expected path under persistent data.
 */
using UnityEngine;
using System.IO;

namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour
	{
		private void Start()
		{
			ScreenCapture.CaptureScreenshot("Screenshot.png");
		}

		public static string GetScreenshotPath()
		{
			return Path.Combine(Application.persistentDataPath, "Screenshot.png");
		}
	}
}
