/*
 * Sets the camera's vertical field of view so that ViewUtils.ScreenHalfHeight fits exactly at the
 * camera's distance -z, using fov = 2·atan(halfHeight / distance), converted to degrees.
 */
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.View
{
	public class ExchangeLocationCamResizer : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<Camera>().fieldOfView = Mathf.Atan(ViewUtils.ScreenHalfHeight / -transform.position.z) * 2 * Mathf.Rad2Deg;
		}
	}
}
