/*
 * Holds fixed strings shared across the app: store and community page addresses, and notification
 * keys.
 */
namespace Branovia.BitcoinDealer.App
{
    public static class AppConstants
    {
        /// <summary>
        /// Store page address; the two constants below are community page addresses.
        /// </summary>
        public const string AppUrl = "https://play.google.com/store/apps/details?id=com.example.app";
        public const string VkUrl = "https://vk.com/example_group";
        public const string FbUrl = "https://www.facebook.com/groups/000000000000000/";
    }

    /// <summary>
    /// Every key is the class name plus a snake_case suffix, so all values stay distinct. Changing
    /// a value stops any code that still matches the old string.
    /// </summary>
    public static class MessengerKeys
    {
        public const string MoneyCountChanged = "MessengerKeys_money_count_changed";
		public const string BankMoneyCountChanged = "MessengerKeys_bank_money_count_changed";
		public const string CurrencyCountChanged = "MessengerKeys_currency_count_changed";
        public const string CurrencyFarmedCountChanged = "MessengerKeys_farmed_currency_count_changed";
		public const string CurrencyRatesChanged = "MessengerKeys_currency_rates_changed";
        public const string NuclearReactorPurchased = "MessengerKeys_nuclear_reactor_purchased";
        public const string FarmBroken = "MessengerKeys_farm_broken";
        public const string FarmRepaired = "MessengerKeys_farm_repaired";
    }
}
