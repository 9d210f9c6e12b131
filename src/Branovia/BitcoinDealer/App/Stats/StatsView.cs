/*
 * A row of StatsDialog: one slot farm with its slot number, icon and name, the on/off buttons (a repair
 * button instead while its budget is spent) and the choice of the mined coin, two coins a line
 * (StatsCurrencyLineView). Clicks go to the dialog through ICallback; SetupData draws it again.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Stats
{
    /// <summary>
    /// Serves as the adapter of its own coin list, so the row's farm type decides how many coin
    /// lines it shows.
    /// </summary>
    public class StatsView : MonoBehaviour, ListView.IListAdapter
    {
        /// <summary>
        /// Receives this row's clicks, each carrying the view and the farm from the latest
        /// SetupData.
        /// </summary>
        public interface ICallback
        {
            void OnOnClicked(StatsView view, InventoryFarm farm);
            void OnOffClicked(StatsView view, InventoryFarm farm);
            void OnCurrencyClicked(StatsView view, InventoryFarm farm, Currency currency);
            void OnRepairClicked(StatsView view, InventoryFarm farm);
        }

        [SerializeField] private Text _numberText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private LocalizedText _nameText;

        [SerializeField] private ListView _currenciesList;

        [SerializeField] private Button _onButton;
        [SerializeField] private Button _offButton;
        [SerializeField] private Button _repairButton;

        /// <summary>
        /// Set through SetupSprites before SetupData, which reads the farm container for the icon,
        /// while SetupView reads the currency container.
        /// </summary>
        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;

        private ICallback _callback;

        private InventoryFarm _farm;
        private FarmTypeItem _farmTypeItem;

        private void Start()
        {
            // The listeners read _callback and _farm when clicked, so they follow whichever farm
            // SetupData last set.
            _onButton.onClick.AddListener(() => { _callback.OnOnClicked(this, _farm); });
            _offButton.onClick.AddListener(() => { _callback.OnOffClicked(this, _farm); });
            _repairButton.onClick.AddListener(() => { _callback.OnRepairClicked(this, _farm); });
        }

        public void SetupSprites(FarmSpritesContainer farmSpritesContainer, CurrencySpritesContainer currencySpritesContainer)
        {
            _farmSpritesContainer = farmSpritesContainer;
            _currencySpritesContainer = currencySpritesContainer;
        }

        public void SetupData(int number, InventoryFarm farm, ICallback callback)
        {
            _farm = farm;
            _callback = callback;

            // _farmTypeItem is set before the list gets its adapter, since GetItemsCount and
            // SetupView read it.
            _farmTypeItem = FarmTypeItem.Items[farm.FarmType];
            _numberText.text = number.ToString();
            _iconImage.sprite = _farmSpritesContainer.GetFarmSprite(farm.FarmType, FarmViewSide.Bot);

            // The name is followed by a second line that depends on IsNormalDuration.
            if (farm.IsNormalDuration())
            {
                _nameText.SetMultiText("\n", _farmTypeItem.NameKey, "Farm_description_normal_duration_text");
            }
            else
            {
                _nameText.SetMultiText("\n", _farmTypeItem.NameKey, "Farm_description_low_duration_text");
            }

            _currenciesList.SetAdapter(this);

            // Exactly one button shows: repair when the money left is zero or below, otherwise on
            // while the farm is off and off while it works.
            var broken = farm.GetWorkingMoneyLeft() <= 0;
            var working = farm.IsWorking();
            _repairButton.gameObject.SetActive(broken);
            _onButton.gameObject.SetActive(!broken && !working);
            _offButton.gameObject.SetActive(!broken && working);
        }

        public int GetItemsCount()
        {
            // Two coins per line, rounded up: 5 coins give (5 + 1) / 2 = 3 lines and 4 give 2;
            // before any SetupData the count is 0.
            return _farmTypeItem != null ? (_farmTypeItem.CurrencyData.Count + 1) / 2 : 0;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            var currency1 = _farmTypeItem.CurrencyData[i * 2].Currency;
            var currency2 = i * 2 + 1 < _farmTypeItem.CurrencyData.Count
                ? _farmTypeItem.CurrencyData[i * 2 + 1].Currency
                : Currency.None;

            // The farm's current coin goes along with the two coins, and a picked coin reaches the
            // callback with this row and its farm.
            itemObject.GetComponent<StatsCurrencyLineView>().Setup(_currencySpritesContainer, currency1, currency2,
                _farm.GetCurrency(), (view, currency) => { _callback.OnCurrencyClicked(this, _farm, currency); });
        }
    }
}
