/*
 * Shows the player's money balance and one row for each cryptocurrency in
 * CurrencyItem.Cryptocurrencies, with this dialog acting as the currency list's adapter. The money
 * text is set once in Start and is not refreshed while the dialog stays open.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcPurseDialog : Dialog, ListView.IListAdapter
	{
		[SerializeField] private Text _moneyCountText;

		[SerializeField] private ListView _currenciesList;

		private CurrencySpritesContainer _spritesContainer;
		
		/// <summary>
		/// Copied into a list once when the dialog is created; rows index into it by position.
		/// </summary>
		private readonly List<Currency> _listCurrencies = CurrencyItem.Cryptocurrencies.ToList();

		private void Awake()
		{
			_spritesContainer = FindObjectOfType<CurrencySpritesContainer>();
		}

		protected override void Start()
		{
			base.Start();

			_currenciesList.SetAdapter(this);

			UpdateMoneyCount();
		}
		
		private void UpdateMoneyCount()
		{
			_moneyCountText.text = CurrencyUtils.GetMoneyCount().ToString();
		}

		public int GetItemsCount()
		{
			return _listCurrencies.Count;
		}

		public void SetupView(int i, GameObject itemObject)
		{
			PcPurseView itemView = itemObject.GetComponent<PcPurseView>();
			itemView.Setup(_spritesContainer, _listCurrencies[i]);
		}
	}
}
