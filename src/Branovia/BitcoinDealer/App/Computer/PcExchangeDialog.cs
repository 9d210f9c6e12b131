/*
 * Lists every cryptocurrency from CurrencyItem.Cryptocurrencies with its buy and sell rates and
 * lets the player trade it against the bank balance. The dialog is the adapter of its ListView,
 * setting up one PcExchangeView per row, and it is also the callback of those rows. A buy or sell
 * press opens PcExchangeCountDialog through BitcoinDialogContainer. Its confirm delegate applies
 * the trade through CurrencyUtils, refreshes the bank balance label and that row, plays a sound
 * and broadcasts the currency and bank messages. A confirmed buy also reports its dollar cost to
 * the task controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
    public class PcExchangeDialog : Dialog, Library.View.ListView.IListAdapter, PcExchangeView.ICallback
    {
        [SerializeField]
        private LocalizedText _moneyCountText = null;
        [SerializeField]
        private ListView _currenciesList = null;

        private CurrencySpritesContainer _spritesContainer;
        /// <summary>
        /// Fixes the row order; GetItemsCount, SetupView and the IndexOf lookups after a trade all
        /// rely on it.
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
            // Shows the bank balance, not cash, since both trade paths here go through the bank
            // CurrencyUtils methods.
            _moneyCountText.SetText("dollar_format", CurrencyUtils.GetBankMoneyCount().ToString());
            StartCoroutine(UpdateMoneyWidth());
        }

        private IEnumerator UpdateMoneyWidth()
        {
            // update width after layout
            yield return new WaitForEndOfFrame();
            // Each UpdateMoneyCount call starts its own coroutine, so every trade schedules its
            // own rebuild.
            LayoutRebuilder.MarkLayoutForRebuild(_moneyCountText.transform as RectTransform);
        }

        #region IListAdapter

        public int GetItemsCount()
        {
            return _listCurrencies.Count;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            var view = itemObject.GetComponent<PcExchangeView>();
            view.Setup(_spritesContainer, _listCurrencies[i], this);
        }

        #endregion

        #region ICallback

        public void SellCurrency(PcExchangeView view, Currency currency, ObusfactedLong rate)
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcExchangeCountDialog(currency, PcExchangeCountDialog.Type.Sell, rate.Value, delegate (long r, long count)
            {
                ApplySellCurrency(currency, rate.Value, count);
            });
        }

        private void ApplySellCurrency(Currency currency, long rate, long count)
        {
            CurrencyUtils.SellCurrencyByBank(currency, rate, count);
            UpdateMoneyCount();
            // Refreshes only the traded row, whose index in _listCurrencies matches its list
            // position.
            _currenciesList.OnItemChanged(_listCurrencies.IndexOf(currency));
            StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
            Library.Messenger.Broadcast("MessengerKeys_currency_count_changed");
            Library.Messenger.Broadcast("MessengerKeys_bank_money_count_changed");
        }

        public void BuyCurrency(PcExchangeView view, Currency currency, ObusfactedLong rate)
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcExchangeCountDialog(currency, PcExchangeCountDialog.Type.Buy, rate.Value, delegate (long r, long count)
            {
                ApplyBuyCurrency(currency, rate.Value, count);
                // The task controller receives the dollar value of the bought amount, computed
                // again from the same rate and count.
                FindObjectOfType<Tasks.TaskController>().OnCurrencyPurchased(CurrencyUtils.GetMoneyForCurrency(currency, rate.Value, count));
            });
        }

        private void ApplyBuyCurrency(Currency currency, long rate, long count)
        {
            CurrencyUtils.BuyCurrencyByBank(currency, rate, count);
            UpdateMoneyCount();
            _currenciesList.OnItemChanged(_listCurrencies.IndexOf(currency));
            StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1f);
            Library.Messenger.Broadcast("MessengerKeys_currency_count_changed");
            Library.Messenger.Broadcast("MessengerKeys_bank_money_count_changed");
        }

        #endregion
    }
}
