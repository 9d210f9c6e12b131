/*
 * Reads and changes the stored balance of each currency and a separate bank money balance through
 * StaticContainer.DataHelper. It also converts between currency units and money at a given rate.
 * An addition with a positive amount tells FarmUtils whether money or another currency was added.
 * Buying and selling move value between the bank balance and a currency balance after checking
 * that enough is held.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Currencies
{
    public static class CurrencyUtils
    {
        private const string BankAccountPref = "CurrencyUtils_bank_account";

        public static long GetCurrencyCount(Currency currency) {
            return GetCurrencyCount(CurrencyItem.Items[currency]);
        }

        public static long GetCurrencyCount(CurrencyItem currencyItem) {
            return StaticContainer.DataHelper.GetLong(currencyItem.CountPrefKey);
        }

        public static long AddCurrencyCount(Currency currency, long count) {
            return AddCurrencyCount(CurrencyItem.Items[currency], count);
        }

        public static long AddCurrencyCount(CurrencyItem currencyItem, long count) {
            // Negative counts subtract. The total returned by AppendLong after the change is
            // handed back, and only positive amounts trigger the farm notification below.
            long currencyCount = StaticContainer.DataHelper.AppendLong(currencyItem.CountPrefKey, count);

            if (count > 0) {
                if (currencyItem.Type == Currency.Dollar) {
                    FarmUtils.OnMoneyAdded();
                } else {
                    FarmUtils.OnCurrencyAdded();
                }
            }

            return currencyCount;
        }

        public static long GetMoneyCount() {
            return GetCurrencyCount(Currency.Dollar);
        }

        public static long AddMoneyCount(long count) {
            return AddCurrencyCount(Currency.Dollar, count);
        }

        public static long GetBankMoneyCount() {
            return StaticContainer.DataHelper.GetLong(BankAccountPref);
        }

        public static long AddBankMoneyCount(long count) {
            long bankCount = StaticContainer.DataHelper.AppendLong(BankAccountPref, count);

            if (count > 0) {
                FarmUtils.OnMoneyAdded();
            }

            return bankCount;
        }

        public static bool BuyCurrencyByBank(Currency currency, long rate, long count) {
            long price = GetMoneyForCurrency(currency, count, rate);

            // A price equal to the bank balance is accepted. The currency is credited before the
            // bank is debited.
            if(price <= GetBankMoneyCount()) {
                AddCurrencyCount(currency, count);
                AddBankMoneyCount(-price);
                return true;
            } else {
                return false;
            }
        }

        public static bool SellCurrencyByBank(Currency currency, long rate, long count) {
            // Selling the entire held amount is allowed.
            if(count <= GetCurrencyCount(currency)) {
                AddCurrencyCount(currency, -count);
                AddBankMoneyCount(GetMoneyForCurrency(currency, rate, count));
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Example: Bitcoin (4 digits), rate 5000, 12345 units gives 12345*5000/10000 = 6172.5,
        /// rounded up to 6173.
        /// </summary>
        public static long GetMoneyForCurrency(Currency currency, long rate, double currencyCount) {
            return MathA.Ceil(currencyCount * rate / Mathf.Pow(10, CurrencyItem.Items[currency].FractionValue));
        }

        public static long GetCurrencyForMoney(Currency currency, long rate, long moneyCount) {
            // Example: Litecoin (2 digits), rate 3, money 100 gives 100/3*100 = 3333.33, rounded
            // down to 3333.
            return MathA.Floor(moneyCount / (double)rate * Mathf.Pow(10, CurrencyItem.Items[currency].FractionValue));
        }
    }
}
