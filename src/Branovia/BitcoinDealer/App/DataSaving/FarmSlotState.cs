/*
 * Stores which farm occupies a numbered slot, keeping an MD5 hash beside the farm id so a changed
 * or damaged value is caught on read. SetFarmId writes the id together with its hash. GetFarmId
 * verifies both through CheckValue. A hash matching neither the current string form nor, for slots
 * below 10, a second prefixed form resets the id to 0, saves the record and throws.
 */
using SimpleSQL;
using net.branovia.miner.Helpers;

namespace Branovia.BitcoinDealer.App.DataSaving
{
    public class FarmSlotState
    {
        [PrimaryKey]
        public int Slot { get; set; }
        public int FarmId { get; set; }
        public string FarmIdHash { get; set; }

        public int GetFarmId()
        {
            CheckValue(FarmId, FarmIdHash, delegate { ResetFarmId(); });
            return FarmId;
        }
        
        /// <summary>
        /// The hash string includes Slot, so Slot must be set before this call; the int id is
        /// returned widened to long.
        /// </summary>
        public long SetFarmId(int id)
        {
            FarmId = id;
            FarmIdHash = HashHelper.GetHash(GetStringForHash(FarmId));
            return FarmId;
        }
        
        private void ResetFarmId()
        {
            FarmId = 0;
        }
        
        private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
        {
            // Zero always passes, which is also why an id reset to 0 reads back without error
            // afterwards.
            if (value == 0)
                return;
            
            if (HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
                return;

            if (Slot < 10 && HashHelper.GetHash(GetLegacyStringForHash(value)).Equals(hash))
                return;
            // Value is corrupted
            var temp_ch = HashHelper.GetHash(GetStringForHash(value));
            
            // Reset state
            resetValueHandler();
            
            // Save state
            BitcoinStaticContainer.BitcoinDataHelper.Save(this);
            
            throw new System.SystemException("[ERROR] " + Slot + " Value corrupted : v=" + value + "; h="+ hash + "; ch=" + temp_ch + ";");
        }

        private delegate void ResetValueHandler();
        
        /// <summary>
        /// Example: Slot 2 and value 7 give "2_FarmSlotState_7".
        /// </summary>
        private string GetStringForHash(long value)
        {
            return Slot + "_" + GetType().Name + "_" + value;
        }

        private string GetLegacyStringForHash(long value)
        {
            // Slots 1 to 9 get the prefix Home plus the slot number, e.g. "Home2_FarmSlotState_7";
            // any other slot below 10, such as 0 or a negative one, keeps an empty prefix.
            string entityPrefix = string.Empty;
            switch (Slot)
            {
                case 1: entityPrefix = "Home1"; break;
                case 2: entityPrefix = "Home2"; break;
                case 3: entityPrefix = "Home3"; break;
                case 4: entityPrefix = "Home4"; break;
                case 5: entityPrefix = "Home5"; break;
                case 6: entityPrefix = "Home6"; break;
                case 7: entityPrefix = "Home7"; break;
                case 8: entityPrefix = "Home8"; break;
                case 9: entityPrefix = "Home9"; break;
            } 
            return entityPrefix + "_" + GetType().Name + "_" + value;
        }
    }
}
