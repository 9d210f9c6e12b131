/*
 * Registers show and hide handlers in Awake on the same object's Dialog, playing the
 * computer-style open and close sounds at full volume.
 */
namespace Branovia.BitcoinDealer.App.View.Sounds
{
	using Branovia.BitcoinDealer.Library.Common;
	using Branovia.BitcoinDealer.Library.Dialogs;
	using UnityEngine;

	[RequireComponent(typeof(Dialog))]
	public class PcDialogSounds : MonoBehaviour
	{
		private void Awake()
		{
			var d = GetComponent<Dialog>();
			d.AddShownHandler(delegate {
				StaticContainer.SoundPlayer.PlaySound("22_pc_dialog_open", 1f);
			});
			d.AddHiddenHandler(delegate {
				StaticContainer.SoundPlayer.PlaySound("23_pc_dialog_close", 1f);
			});
		}
	}
}
