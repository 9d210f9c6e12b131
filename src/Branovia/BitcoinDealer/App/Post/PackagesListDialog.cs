/*
 * Lists the stored packages, opens delivered ones and shows their contents one dialog at a time.
 * The package list is read once in Start and feeds the ListView through GetItemsCount and
 * SetupView, and each row reports back through PackageListView.ICallback. When a row's box turns
 * to the opened sprite, the package is deleted from storage, a discounted farm is added to the
 * inventory and a farm card flies up from the row; only when that flight ends is the row removed
 * and the content queued for PackageContentDialog. The empty-list button sends the player to the
 * computer location.
 */
using System;
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.View;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Post
{
    public class PackagesListDialog : Dialog, ListView.IListAdapter, PackageListView.ICallback
    {
        [SerializeField]
        private GameObject _listParent;
        [SerializeField]
        private ListView _packagesList;
        [SerializeField]
        private GameMovingObject _gameMovingObject;
        [SerializeField]
        private Button _emptyListButton;

        private List<Package> _packages;
        /// <summary>
        /// Contents waiting to be shown; a queue, so packages opened in quick succession get their
        /// dialogs one after another, in order.
        /// </summary>
        private Queue<PackageContent> _openedPackagesContent = new Queue<PackageContent>();
        private PackageContentDialog _packageContentDialog;

        protected override void Start()
        {
            base.Start();

            // Read once here; later removals are applied to this list by hand in the
            // move-completion callback.
            _packages = PostUtils.GetPackages();

            _packagesList.SetAdapter(this);
            
            _emptyListButton.onClick.AddListener(() =>
            {
                Debug.Log($"[PLD] _emptyListButton.onClick : ");
                // Sets the scene data flag under this key before switching to the computer
                // location.
                StaticContainer.SceneData.AddObject("ComputerScene_shop_post", true);
                
                FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Comp);
            });

            UpdateEmptyState();
        }

        private void UpdateEmptyState()
        {
            // Shows either the list or the empty-list button, never both.
            if (GetItemsCount() == 0)
            {
                _listParent.SetActive(false);
                _emptyListButton.gameObject.SetActive(true);
            }
            else
            {
                _listParent.SetActive(true);
                _emptyListButton.gameObject.SetActive(false);
            }
        }

        public int GetItemsCount()
        {
            return _packages.Count;
        }

        public void SetupView(int position, GameObject itemObject)
        {
            itemObject.GetComponent<PackageListView>().Setup(_packages[position], this);
        }

        public void OnOpenClicked(PackageListView view, Package package)
        {
            var nowTime = DateTime.UtcNow.Ticks;
            Debug.Log($"[PLD] OnOpenClicked : {package.GetStartTime()}; {package.GetDuration()}; {nowTime}");
            // Opens only when start plus duration is at or before now; an early click does
            // nothing.
            if (package.GetStartTime() + package.GetDuration() <= nowTime)
            {
                Debug.Log($"[PLD] OnOpenClicked : try open");
                view.ShowAnimation();
            }
        }

        public void OnOpenBoxSpriteApplied(PackageListView view, Package package)
        {
            Vector3 viewPos = view.transform.position;
            viewPos.y += 2.4f;
            
            // Deleted from storage at once; the in-memory list keeps the package until the card's
            // flight has ended.
            PostUtils.RemovePackage(package);

            FarmType farmType = package.FarmType;

            if (farmType != FarmType.None)
            {
                InventoryFarm inventoryFarm = ShopUtils.CreateNewFarm(farmType);
                // The farm is marked as not normal duration, and its working money and price are
                // cut to 40% of a new farm's values; e.g. 10000 working money becomes 4000, and
                // the cast to long drops any fraction.
                inventoryFarm.SetNormalDuration(false);
                inventoryFarm.SetWorkingMoneyLeft((long) (inventoryFarm.GetWorkingMoneyLeft() * 0.4));
                inventoryFarm.SetPrice((long)(inventoryFarm.GetPrice() * 0.4));

                var packageContent = new PackageContent(inventoryFarm, Currency.None, 0);

                InventoryUtils.AddFarm(packageContent.Farm);

                if (packageContent.Currency != Currency.None && packageContent.CurrencyCount > 0)
                {
                    CurrencyUtils.AddCurrencyCount(packageContent.Currency, packageContent.CurrencyCount);
                }

                GameObject newMovingObject = Instantiate(_gameMovingObject.gameObject, GetComponent<RectTransform>());
                Sprite sprite = FindObjectOfType<FarmSpritesContainer>().GetFarmSprite(packageContent.Farm.FarmType, FarmViewSide.Bot);
                newMovingObject.GetComponent<Image>().sprite = sprite;
                newMovingObject.GetComponent<Image>().SetNativeSize();
                float cardHeight = newMovingObject.GetComponent<RectTransform>().sizeDelta.y;
                // Target height is the raised row position plus half the screen height plus half
                // the card height. Example: a row at y 0 gives viewPos.y 2.4; with half-screen 5
                // and card height 1 the target is 7.9. Move gets the start, a point one card
                // height below the target at the same x, and the target with x shifted at random
                // by up to 7.7 either way.
                float movingToY = viewPos.y + ViewUtils.ScreenHalfHeight + cardHeight / 2;

                newMovingObject.GetComponent<GameMovingObject>().Move(viewPos,
                    new Vector2(viewPos.x, movingToY - cardHeight),
                    new Vector2(viewPos.x + UnityEngine.Random.Range(-7.7f, 7.7f), movingToY), () =>
                    {
                        newMovingObject.SetActive(false);
                        Destroy(newMovingObject);

                        // The index is taken before Remove, so the ListView can be told which row
                        // disappeared.
                        var index = _packages.IndexOf(package);
                        _packages.Remove(package);
                        _packagesList.OnItemRemoved(index);


                        // Queued only once the flight has ended, so the content dialog appears
                        // after the animation.
                        _openedPackagesContent.Enqueue(packageContent);
                        ShowOpenPackageDialogIfNeed();
                        UpdateEmptyState();
                    });
                // Shrinks the card from full size to half in x and y while it moves.
                newMovingObject.GetComponent<GameScalingObject>().Scale(new Vector3(1, 1, 1), new Vector3(0.5f, 0.5f, 1), null);
            }

            // The opening sound plays whether or not the package has a farm type.
            StaticContainer.SoundPlayer.PlaySound("20_package_open", 1);
        }
        
        /// <summary>
        /// Shows at most one content dialog: it returns early while one is open, and the dialog's
        /// hidden handler clears the reference and calls this again to show the next queued item.
        /// </summary>
        private void ShowOpenPackageDialogIfNeed()
        {
            if (_openedPackagesContent.Count == 0 || _packageContentDialog != null)
            {
                return;
            }

            var packageContent = _openedPackagesContent.Dequeue();
            _packageContentDialog = FindObjectOfType<BitcoinDialogContainer>().ShowPackageContentDialog(packageContent);
            _packageContentDialog.AddHiddenHandler((dialog) =>
            {
                _packageContentDialog = null;
                ShowOpenPackageDialogIfNeed();
            });
        }

        public void OnOpenBoxAnimCompleted(PackageListView view, Package package)
        {
        }
    }
}
