/*
 * Computes the camera's half height in world units from the screen's aspect, never below 3.6.
 */
namespace Branovia.BitcoinDealer.App.View
{
	using UnityEngine;

	public static class ViewUtils
	{
		public const float MaxHeight = 12.8f;
		public const float MaxWidth = 15.4f;

		public static float ScreenHalfHeight
		{
			get
			{
				// A 16:9 landscape screen gives 3.6, a 1024x768 screen gives 4.8, and anything
				// wider than 16:9 clamps to 3.6.
				return Mathf.Max(3.6f, 4.8f * (Screen.height * MaxHeight) / (Screen.width * 9.6f));
			}
		}
	}
}
