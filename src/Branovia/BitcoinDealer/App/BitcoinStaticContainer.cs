/*
 * The game's part of the static container: its data helper, farms, game clock, rates and premium
 * state, published from the kept container object, and the time of the first launch.
 */
using System;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library.Common;

namespace Branovia.BitcoinDealer.App
{
    /// <summary>
    /// Publishes the game's components from the kept container object as static properties and
    /// stores the first launch time.
    /// </summary>
    public class BitcoinStaticContainer : StaticContainer
    {
        /// <summary>
        /// Key under which BitcoinDataHelper stores the first launch time as a long.
        /// </summary>
        private const string FirstRunTimePref = "BitcoinStaticContainer_first_run_time";

        public static BitcoinDataHelper BitcoinDataHelper { get; private set; }

        public static FarmsController FarmsController { get; private set; }

        public static FarmTimeKeeper FarmTimeKeeper { get; private set; }

        public static GameOptions GameOptions { get; private set; }

        public static PremFeaturesState PremFeaturesState { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // An instance the base marks as Redundant leaves the statics as they are, so they keep
            // pointing at the kept object's components.
            if (Redundant)
                return;

            // Each component is looked up on this same GameObject, so it must sit beside the
            // container.
            BitcoinDataHelper = GetComponent<BitcoinDataHelper>();
            FarmsController = GetComponent<FarmsController>();
            FarmTimeKeeper = GetComponent<FarmTimeKeeper>();
            GameOptions = GetComponent<GameOptions>();
            PremFeaturesState = GetComponent<PremFeaturesState>();
            SavingHelper = new BitcoinSavingHelper();
        }

        private void Start()
        {
            // Start runs after Awake has set BitcoinDataHelper; a stored 0 counts as not yet
            // recorded, so the current UTC ticks are written once and later launches keep them.
            if (GetFirstRunTime() == 0)
                SetFirstRunTime(DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// The value is in DateTime ticks; both accessors need Awake to have set BitcoinDataHelper.
        /// </summary>
        public static long GetFirstRunTime()
        {
            return BitcoinDataHelper.GetLong(FirstRunTimePref);
        }

        public static void SetFirstRunTime(long time)
        {
            BitcoinDataHelper.SetLong(FirstRunTimePref, time);
        }
    }
}
