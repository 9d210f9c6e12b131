/*
 * Plays the dialog open and close sounds at half volume by registering show and hide handlers on
 * the same object's Dialog in Awake.
 */
namespace Branovia.BitcoinDealer.App.View.Sounds
{
	using Branovia.BitcoinDealer.Library.Common;
	using Branovia.BitcoinDealer.Library.Dialogs;
	using UnityEngine;

	[RequireComponent(typeof(Dialog))]
	public class DialogSounds : MonoBehaviour
	{
		private void Awake()
		{
			var d = GetComponent<Dialog>();
			d.AddShownHandler(delegate {
				StaticContainer.SoundPlayer.PlaySound("14_dialog_open", 0.5f);
			});
			d.AddHiddenHandler(delegate {
				StaticContainer.SoundPlayer.PlaySound("15_dialog_close", 0.5f);
			});
		}
	}
}
