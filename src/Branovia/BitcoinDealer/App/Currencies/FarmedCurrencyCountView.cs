/*
 * Shows how much of the serialized currency has been farmed at this scene's location, and
 * refreshes the localized text when the farmed-count message is broadcast. Awake resolves the
 * currency item and the location before Start does the first refresh. The listener is registered
 * only while the component is enabled.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Currencies
{
	public class FarmedCurrencyCountView : MonoBehaviour
	{
		[SerializeField] private Currency _currency;

		private CurrencyItem _currencyItem;
		private Location _location;

		public Currency Currency => _currency;

		private void Awake()
		{
			_currencyItem = CurrencyItem.Items[_currency];
			_location = FindObjectOfType<BitcoinCommonScene>().Location;

			// Comp is read as Home and StorageComp as Storage, so the count comes from the base
			// location. Every other location is used unchanged.
			if (_location == Location.Comp)
			{
				_location = Location.Home;
			}
			else if (_location == Location.StorageComp)
			{
				_location = Location.Storage;
			}
		}

		private void OnEnable()
		{
			Messenger.AddListener("MessengerKeys_farmed_currency_count_changed", UpdateCount);
		}

		private void Start()
		{
			UpdateCount();
		}

		private void OnDisable()
		{
			Messenger.RemoveListener("MessengerKeys_farmed_currency_count_changed", UpdateCount);
		}

		public void UpdateCount()
		{
			GetComponent<LocalizedText>().SetText(_currencyItem.FormatKey, FarmUtils.GetFarmedCount(_location, _currency));
		}
	}
}
