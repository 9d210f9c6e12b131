/*
 * Stores one post order row for SimpleSQL: farm type and price, each with a hash beside it.
 * Setters write the value and its hash together. The checked getters recompute the hash; on a
 * mismatch they reset the value, save the row and throw SystemException. The public raw properties
 * are what the database reads, and they bypass the check.
 */
using Branovia.BitcoinDealer.App.Farming;
using net.branovia.miner.Helpers;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.Post
{
    public class OrderData
    {
        private delegate void ResetValueHandler();

        [PrimaryKey] public int Id { get; set; }

        public long Price { get; set; }
        public string PriceHash { get; set; }

        public FarmType FarmType { get; set; }
        public string FarmTypeHash { get; set; }

        public FarmType GetFarmType()
        {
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

        /// <summary>
        /// The argument is stored as the price.
        /// </summary>
        public void SetPrice(long price)
        {
            Price = price;
            PriceHash = HashHelper.GetHash(GetStringForHash(Price));
        }

        private void ResetPrice()
        {
            Price = 0;
        }

        private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
        {
            // Zero values pass unchecked, so after a reset the row reads as 0 without throwing.
            if (value == 0)
            {
                return;
            }

            if (!HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
            {
                var v = value;
                var h = hash;
                var ch = HashHelper.GetHash(GetStringForHash(value));
                // The failing field is zeroed and the row saved before the exception, so the reset
                // persists.
                resetValueHandler.Invoke();
                BitcoinStaticContainer.BitcoinDataHelper.Save(this);
                throw new System.SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
            }
        }

        private string GetStringForHash(long value)
        {
            // The Id and type name are part of the hashed string; for example, Id 3 and price 250
            // give "3_OrderData_250".
            return Id + "_" + GetType().Name + "_" + value;
        }

        public override string ToString()
        {
            return base.ToString() + " | " + Id + " | " + Price + " | " + PriceHash;
        }
    }
}
