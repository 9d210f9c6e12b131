/*
 * Stores one post package row for SimpleSQL: farm type, start time and a duration reduction, each
 * with a hash of itself. The duration itself is not stored; it is always the three-day base minus
 * the stored reduction. Checked getters recompute the hash and, on a mismatch, reset the field,
 * save the row and throw. Setters write the value and its hash together.
 */
using Branovia.BitcoinDealer.App.Farming;
using net.branovia.miner.Helpers;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.Post
{
    public class Package
    {
        private delegate void ResetValueHandler();

        [PrimaryKey] public int Id { get; set; }

        public long StartTime { get; set; }
        public string StartTimeHash { get; set; }

        /// <summary>
        /// Holds the reduction, not the duration; 0 means the full three days.
        /// </summary>
        public long DurationReduce { get; set; }
        public string DurationReduceHash { get; set; }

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

        public long GetStartTime()
        {
            CheckValue(StartTime, StartTimeHash, ResetStartTime);
            return StartTime;
        }

        public void SetStartTime(long time)
        {
            StartTime = time;
            StartTimeHash = HashHelper.GetHash(GetStringForHash(StartTime));
        }

        private void ResetStartTime()
        {
            StartTime = 0;
        }

        private long GetBaseDuration()
        {
            return 3L * System.TimeSpan.TicksPerDay;
        }

        /// <summary>
        /// Gives the same result as GetDuration without the hash check, so it never resets the
        /// field or throws.
        /// </summary>
        public long GetUncheckedDuration()
        {
            return GetBaseDuration() - DurationReduce;
        }

        public long GetDuration()
        {
            // A reduction of 0 skips the check, so an unshortened package reads as three days.
            CheckValue(DurationReduce, DurationReduceHash, ResetDurationReduce);
            return GetBaseDuration() - DurationReduce;
        }

        public void SetDuration(long duration)
        {
            // Converts the duration to a reduction: SetDuration of 2 days stores 1 day, and
            // GetDuration then returns 3 - 1 = 2 days.
            DurationReduce = GetBaseDuration() - duration;
            DurationReduceHash = HashHelper.GetHash(GetStringForHash(DurationReduce));
        }

        private void ResetDurationReduce()
        {
            DurationReduce = 0;
        }

        private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
        {
            // Zero skips the check, which also lets a reset field read back without throwing.
            if (value == 0)
            {
                return;
            }

            if (!HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
            {
                var v = value;
                var h = hash;
                var ch = HashHelper.GetHash(GetStringForHash(value));
                // The failing field is zeroed before saving, so the start time becomes 0 or the
                // duration returns to the full base.
                resetValueHandler.Invoke();
                BitcoinStaticContainer.BitcoinDataHelper.Save(this);
                throw new System.SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
            }
        }

        private string GetStringForHash(long value)
        {
            // For example, Id 4 and value 9 give "4_Package_9".
            return Id + "_" + GetType().Name + "_" + value;
        }

        public override string ToString()
        {
            return base.ToString() + " | " + Id + " | " + StartTime + " | " + StartTimeHash + " | " + DurationReduce +
                   " | " + DurationReduceHash;
        }
    }
}
