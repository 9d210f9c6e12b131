/*
 * Provides the add row at the end of the flea market list; its button calls the handler passed to
 * Setup, which has to run before the first click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcFleaMarketNewItemListView : MonoBehaviour
	{
		public delegate void AddClickHandler();

		[SerializeField] private Button _addButton;

		private AddClickHandler _onAddClicked;

		private void Start()
		{
			_addButton.onClick.AddListener(() =>
			{
				_onAddClicked();
			});
		}

		public void Setup(AddClickHandler onAddClicked)
		{
			_onAddClicked = onAddClicked;
		}
	}
}
