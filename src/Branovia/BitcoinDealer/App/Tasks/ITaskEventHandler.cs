/*
 * Gives tutorial tasks one callback for each player action they may wait on: a click, buying or
 * placing a farm, switching currency, depositing, buying currency or ordering a package.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Post;

namespace Branovia.BitcoinDealer.App.Tasks
{
    public interface ITaskEventHandler
	{
        void OnActionClicked();
        void OnFarmPurchased(FarmType farmType);
        void OnFarmApplied(FarmType farmType);
        void OnCurrencyChanged(Currency currency);
        void OnMoneyDeposited(long bankMoneyCount);
        void OnCurrencyPurchased(long moneySpent);
        void OnPackageOrdered(Package package);
	}
}
