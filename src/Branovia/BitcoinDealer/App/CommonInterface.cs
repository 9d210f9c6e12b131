/*
 * Runs the shared top bar: a money counter plus buttons for rewarded-video money, inventory,
 * packages, the menu, and the map. Each serialized reference is null-checked, so a prefab may
 * leave out any of them. The counter refreshes on "MessengerKeys_money_count_changed", which it
 * subscribes to in OnEnable and drops in OnDisable. The video reward path broadcasts that same key
 * after adding money, which is how the counter picks up the new total.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Home;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App
{
    public class CommonInterface : MonoBehaviour
    {
        [SerializeField] private CounterText _moneyText;
        [SerializeField] private Button _moreMoneyButton;
        [SerializeField] private Button _inventoryButton;
        [SerializeField] private Button _postButton;
        [SerializeField] private Button _menuButton;
        [SerializeField] private Button _mapButton;
        [SerializeField] private Button _additionalMapButton;

        private void OnEnable()
        {
            Messenger.AddListener("MessengerKeys_money_count_changed", UpdateMoney);
        }

        private void Start()
        {
            if (_moneyText != null)
            {
                // The display format comes from the Dollar currency item's localized key. It is
                // set before the first SetRealValue so the first value shown already uses it.
                _moneyText.Format = StaticContainer.LocaleHelper.GetText(CurrencyItem.Items[Currency.Dollar].FormatKey);
            }
            if (_moneyText != null)
            {
                // Start passes false as the second argument for the first value, while later
                // updates in UpdateMoney pass true.
                _moneyText.SetRealValue(CurrencyUtils.GetMoneyCount(), false);
                StartCoroutine(UpdateMoneyWidth());
            }
            if (_moreMoneyButton != null)
            {
                // The flow runs in order: a confirm dialog, then a rewarded video, then on the
                // video callback a fixed 1000 is added, a sound plays, and the money-changed
                // broadcast updates every listening counter. Passing null for the other button
                // means declining does nothing.
                _moreMoneyButton.onClick.AddListener(() =>
                {
                    FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog(
                        "home_watch_video_for_money_title",
                        "home_watch_video_for_money_description",
                        () =>
                        {
                            StaticContainer.AdsHelper.PlayVideo(() =>
                            {
                                CurrencyUtils.AddMoneyCount(1000L);
                                StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
                                Messenger.Broadcast("MessengerKeys_money_count_changed");
                            });
                        },
                        null);
                });
            }
            if (_inventoryButton != null)
            {
                _inventoryButton.onClick.AddListener(ShowInventory);
            }
            if (_postButton != null)
            {
                _postButton.onClick.AddListener(ShowPackagesList);
            }
            if (_menuButton != null)
            {
                _menuButton.onClick.AddListener(() => 
                    FindObjectOfType<BitcoinDialogContainer>().ShowMenuDialog());
            }
            if (_mapButton != null)
            {
                _mapButton.onClick.AddListener((() => 
                    FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Map)));
            }
            if (_additionalMapButton != null)
            {
               _additionalMapButton.onClick.AddListener((() => 
                    FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Map)));
            }
        }
        
        /// <summary>
        /// Marks the counter's layout for rebuild right away and again after the frame has
        /// rendered, so the surrounding layout is recomputed once the first value has been drawn.
        /// </summary>
        private IEnumerator UpdateMoneyWidth()
        {
            LayoutRebuilder.MarkLayoutForRebuild((RectTransform)_moneyText.transform);
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.MarkLayoutForRebuild((RectTransform)_moneyText.transform);
        }
        
        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_money_count_changed", UpdateMoney);
        }

        private void UpdateMoney()
        {
            if (_moneyText != null)
            {
                _moneyText.SetRealValue(CurrencyUtils.GetMoneyCount(), true);
            }
        }

        private void ShowInventory()
        {
            // The premium-buy handler is passed only when a HomeScene exists. The cast to the
            // delegate type gives the conditional expression a single type when it yields null.
            var homeScene = FindObjectOfType<HomeScene>();
            FindObjectOfType<BitcoinDialogContainer>().ShowInventoryDialog(
                BitcoinStaticContainer.FarmsController, 
                homeScene != null ? homeScene.OnPremBuyClicked : (InventoryDialog.PremBuyClickedHandler) null);
        }
        
        private void ShowPackagesList()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPackagesListDialog();
        }
    }
}
