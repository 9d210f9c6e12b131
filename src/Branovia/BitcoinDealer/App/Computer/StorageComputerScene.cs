/*
 * Wires up the storage computer screen. Every power button returns to the storage location, the
 * stats button opens storage stats, and three more buttons open mini games through the dialog
 * container. It also listens for changes in the dialog count and moves each balance object to the
 * end of its sibling list; in Unity UI, this draws them over earlier siblings.
 */
using System;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Stats;
using Branovia.BitcoinDealer.Library.Dialogs;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class StorageComputerScene : MonoBehaviour
	{
		[SerializeField] private Button[] _powerButtons;
		
		[SerializeField] private Button _statsButton;

		[SerializeField] private Button _gameDinosaurButton;
		[SerializeField] private Button _gameDotButton;
		[SerializeField] private Button _gameTicTacToeButton;

		[SerializeField] private RectTransform[] _balanceObjects;

		private Type _type;
		
		private void Start()
		{
			foreach (Button powerButton in _powerButtons)
			{
				powerButton.onClick.AddListener(GoHome);
			}
			
			_statsButton.onClick.AddListener(ShowStatsDialog);

			_gameDinosaurButton.onClick.AddListener(() =>
			{
				Object.FindObjectOfType<BitcoinDialogContainer>().ShowDinosaurGame();
			});

			_gameDotButton.onClick.AddListener(() =>
			{
				Object.FindObjectOfType<BitcoinDialogContainer>().ShowDotGame();
			});

			_gameTicTacToeButton.onClick.AddListener(() =>
			{
				Object.FindObjectOfType<BitcoinDialogContainer>().ShowTicTacToeGame();
			});

			Object.FindObjectOfType<BitcoinDialogContainer>().AddCountChangeListener(OnDialogsCountChanged);
		}

		/// <summary>
		/// The count argument goes unused, so every change in the dialog count reorders all balance
		/// objects.
		/// </summary>
		private void OnDialogsCountChanged(int count)
		{
			foreach (RectTransform balanceObject in _balanceObjects)
			{
				balanceObject.SetAsLastSibling();
			}
		}
		
		public void GoHome()
		{
			FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Storage);
		}
		
		private void ShowStatsDialog()
		{
			FindObjectOfType<BitcoinDialogContainer>().ShowStatsDialog(StatsDialog.Type.Storage, BitcoinStaticContainer.FarmsController);
		}
	}
}
