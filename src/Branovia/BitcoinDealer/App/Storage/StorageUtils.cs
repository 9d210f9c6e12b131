/*
 * Storage room helpers: the number of storage farm slots beyond the ten the room has when it is
 * bought (FarmUtils.StorageEnterFarmsCount), kept as a saved long (none while nothing was added).
 */
namespace Branovia.BitcoinDealer.App.Storage
{
    public static class StorageUtils
    {
        private const string StorageFarmsCountPref = "StorageUtils_storage_farms_count";

        public static int GetStorageFarmsCount()
        {
            return (int) BitcoinStaticContainer.BitcoinDataHelper.GetLong(StorageFarmsCountPref);
        }
    }
}
