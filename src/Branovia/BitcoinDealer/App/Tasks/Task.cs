/*
 * Identifies tutorial steps. Most steps carry explicit values spaced well apart, so a new step can
 * get a number between its neighbours without renumbering the rest.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
    public enum Task
    {
        /// <summary>
        /// None is zero, and MoveHome through MovePc take the implicit values 1 to 5.
        /// </summary>
        None,
        MoveHome,
        MoveMap,
        MoveShop,
        MoveExchange,
        MovePc,
        /// <summary>
        /// Jumps to 50, leaving the move steps' 1 to 5 well below every explicit step.
        /// </summary>
        HomeGreeting = 50,
        HomeMenuButton = 100,
        HomeMapButton = 200,
        HomeFarmSlot = 300,
        HomeElectricity = 400,
        MapInfo = 500,
        MapHome = 600,
        MapExchange = 700,
        MapShop = 800,
        /// <summary>
        /// The values 825, 850 and 860 fill the gap between MapShop at 800 and ExchangeInfo at 900,
        /// so order by value still matches declared order.
        /// </summary>
        MapOffice = 825,
        MapBookmaker = 850,
        MapStorage = 860,
        ExchangeInfo = 900,
        ExchangeLeftScreen = 1000,
        ExchangeCenterScreen = 1100,
        ExchangeRightScreen = 1200,
        ExchangeMapButton = 1300,
        ExchangeBankAccount = 1400,
        ExchangeCurrencyBitcoin = 1500,
        ExchangeCurrencyEthereum  = 1600,
        ExchangeCurrencyLitecoin = 1700,
        ExchangeCurrencyDash = 1800,
        ExchangeCurrencyMonero = 1900,
        ExchangeRatesDepencies = 1950,
        ShopInfo = 2000,
        ShopMapButton = 2200,
        ShopPremButton = 2300,
        ShopItemsListButton = 2400,
        ShopItemInfo = 2500,
        ShopBuyFarms = 2600,
        /// <summary>
        /// The steps return to the home screen, yet the values keep rising (2700 after ShopBuyFarms
        /// at 2600). Numeric order therefore follows declared order, not the screen.
        /// </summary>
        HomeOpenInventory = 2700,
        HomeInventoryInfo = 2800,
        HomeApplyFarms = 2900,
        HomeApplyFarmsSlot1 = 2910,
        HomeApplyFarmsSlot2 = 2920,
        PcInfo = 3000,
        PcOpenStats = 3100,
        PcStatsInfo = 3150,
        PcChangeCurrency = 3200,
        PcCurrencyChanged = 3210,
        PcOpenBank = 3300,
        PcBankInfo = 3400,
        PcBankDeposit = 3500,
        PcOpenExchange = 3600,
        PcExchangeInfo = 3700,
        PcExchangeBuyCurrency = 3800,
        PcOpenPost = 3900,
        PcPostInfo = 4000,
        PcPostMakeOrder = 4100,
        HomeOpenPackagesList = 4200,
        HomePackagesListInfo = 4300,
        HomeClick = 4350,
        /// <summary>
        /// Finish holds the largest value, 4400, and a trailing comma follows it.
        /// </summary>
        Finish = 4400,
    }
}
