/*
 * Feeds the stored rate changes to a ListView that has a fixed six rows. It copies
 * GameOptions.RateChanges on Start and on each rate-changed message, then asks the list to redraw.
 */
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Exchange
{
	public class ExchangeRateUpdatesList : MonoBehaviour, ListView.IListAdapter
	{
		private const int MaxItemsCount = 6;
		
		[SerializeField] private ListView _listView;

		private CurrencySpritesContainer _spritesContainer;
		private readonly List<RateChange> _rateUpdates = new List<RateChange>();

		private void Awake()
		{
			_spritesContainer = FindObjectOfType<CurrencySpritesContainer>();
		}

		private void OnEnable()
		{
			Messenger.AddListener("MessengerKeys_currency_rates_changed", UpdateItems);
		}

		private void Start()
		{
			// The adapter is set before the first UpdateItems, so the redraw request has an
			// adapter to read.
			_listView.SetAdapter(this);

			UpdateItems();
		}

		private void OnDisable()
		{
			Messenger.RemoveListener("MessengerKeys_currency_rates_changed", UpdateItems);
		}

		private void UpdateItems()
		{
			_rateUpdates.Clear();
			_rateUpdates.AddRange(BitcoinStaticContainer.GameOptions.RateChanges);

			_listView.OnItemsChanged();
		}

		public int GetItemsCount()
		{
			// The list always has six rows, however many changes exist. SetupView blanks the rows
			// past the last stored change, and any changes after the sixth are not shown.
			return MaxItemsCount;
		}

		public void SetupView(int i, GameObject itemObject)
		{
			var view = itemObject.GetComponent<ExchangeRateUpdateView>();

			if (i < _rateUpdates.Count)
			{
				view.Setup(_spritesContainer, _rateUpdates[i]);
			}
			else
			{
				view.Setup(_spritesContainer, null);
			}
		}
	}
}
