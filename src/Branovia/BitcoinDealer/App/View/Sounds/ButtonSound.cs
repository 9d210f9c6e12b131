/*
 * Plays the click sound at full volume whenever the Button on the same object is clicked.
 */
namespace Branovia.BitcoinDealer.App.View.Sounds
{
	using Branovia.BitcoinDealer.Library.Common;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class ButtonSound : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(delegate {
				StaticContainer.SoundPlayer.PlaySound("07_click", 1f);
			});
		}
	}
}
