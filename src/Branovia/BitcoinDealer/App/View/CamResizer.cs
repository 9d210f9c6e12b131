/*
 * Sets the same object's Camera orthographic size to the screen-derived half height once, at
 * Start.
 */
namespace Branovia.BitcoinDealer.App.View
{
	using UnityEngine;

	public class CamResizer : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<Camera>().orthographicSize = ViewUtils.ScreenHalfHeight;
		}
	}
}
