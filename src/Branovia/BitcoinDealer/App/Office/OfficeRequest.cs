/*
 * Holds one buyer request row for SimpleSQL: farm type, count and price, each paired with a hash
 * of itself. Setters store the value together with a fresh hash. Checked getters recompute the
 * hash; on a mismatch they zero the value, save the row and throw. The raw properties stay public
 * for the database and bypass the check.
 */
using Branovia.BitcoinDealer.App.Farming;
using net.branovia.miner.Helpers;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.Office
{
    public class OfficeRequest
    {
        private delegate void ResetValueHandler();

        [PrimaryKey] public int Id { get; set; }

        public long Price { get; set; }
        public string PriceHash { get; set; }

        public FarmType FarmType { get; set; }
        public string FarmTypeHash { get; set; }

        public long Count { get; set; }
        public string CountHash { get; set; }

        public FarmType GetFarmType()
        {
            // The enum is checked as its int value, and a mismatch resets it to FarmType.None.
            CheckValue((int)FarmType, FarmTypeHash, ResetFarmType);
            return FarmType;
        }

        public FarmType SetFarmType(FarmType farmType)
        {
            FarmType = farmType;
            FarmTypeHash = HashHelper.GetHash(GetStringForHash((int)FarmType));
            return FarmType;
        }

        private void ResetFarmType()
        {
            FarmType = FarmType.None;
        }

        public long GetPrice()
        {
            CheckValue(Price, PriceHash, ResetPrice);
            return Price;
        }

        public void SetPrice(long price)
        {
            Price = price;
            PriceHash = HashHelper.GetHash(GetStringForHash(Price));
        }

        private void ResetPrice()
        {
            Price = 0;
        }

        public long GetCount()
        {
            CheckValue(Count, CountHash, ResetCount);
            return Count;
        }

        public void SetCount(long count)
        {
            Count = count;
            CountHash = HashHelper.GetHash(GetStringForHash(Count));
        }

        private void ResetCount()
        {
            Count = 0;
        }

        private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
        {
            // Zero is never checked, so a value that has been reset reads back without throwing
            // again.
            if (value == 0)
            {
                return;
            }

            if (!HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
            {
                var v = value;
                var h = hash;
                var ch = HashHelper.GetHash(GetStringForHash(value));
                // The message keeps the read value, the stored hash and the recomputed hash from
                // before the reset; the row is saved with the zeroed field, then SystemException
                // reaches the caller.
                resetValueHandler.Invoke();
                BitcoinStaticContainer.BitcoinDataHelper.Save(this);
                throw new System.SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
            }
        }

        private string GetStringForHash(long value)
        {
            // Binds the hash to the row's Id and type name: Id 7 with value 500 gives
            // "7_OfficeRequest_500", while the same value on row 8 hashes a different string.
            return Id + "_" + GetType().Name + "_" + value;
        }

        public override string ToString()
        {
            return base.ToString() + " | " + Id + " | " + Price + " | " + PriceHash;
        }
    }
}
