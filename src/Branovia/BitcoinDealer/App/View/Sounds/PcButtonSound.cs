/*
 * Plays the computer-click sound at full volume each time the Button on the same object is
 * clicked.
 */
namespace Branovia.BitcoinDealer.App.View.Sounds
{
	using Branovia.BitcoinDealer.Library.Common;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class PcButtonSound : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(delegate {
				StaticContainer.SoundPlayer.PlaySound("08_computer_click", 1f);
			});
		}
	}
}
