/*
 * Lists the buyer requests in a dialog. On Start it first lets OfficeUtils add the requests that
 * have come due since the last refill. It then loads the list, which also drops invalid rows, and
 * binds itself as the list's adapter. Each row calls back here: completing trades stored farms for
 * money after a confirmation, and cancelling deletes the request with no reward. Both keep the
 * local list, the database and the shown list in step.
 */
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Office;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Office
{
    public class OfficeRequestListDialog : Dialog, ListView.IListAdapter
    {
        [SerializeField] private ListView _requestsList;

        private List<OfficeRequest> _requests;
        private FarmSpritesContainer _farmSpritesContainer;

        // Engine methods

        private void Awake()
        {
            // Found in Awake so it is ready before Start binds the list and the rows are set up.
            _farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
        }

        protected override void Start()
        {
            base.Start();
            // Must run before GetRequests so that newly added requests appear in this opening.
            OfficeUtils.UpdateRequests();
            _requests = OfficeUtils.GetRequests();
            _requestsList.SetAdapter(this);
        }

        // Inner methods

        public int GetItemsCount()
        {
            return _requests.Count;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            itemObject.GetComponent<OfficeRequestListView>().Setup(_farmSpritesContainer, _requests[i],
                                                                   OnCompleteClicked, OnCancelClicked);
        }

        public void OnCompleteClicked(OfficeRequestListView view, OfficeRequest request)
        {
            // Stock is checked before the dialog opens; GetCount throws if the stored count fails
            // its hash check.
            if (request.GetCount() > OfficeUtils.GetFarmsCount(request.FarmType))
            {
                FindObjectOfType<DialogsContainer>().ShowToast("OfficeRequestsListDialog_not_enought_farms_toast");
                return;
            }
            FindObjectOfType<BitcoinDialogContainer>()
                                .ShowTwoButtonsDialog("OfficeRequestsListDialog_confirm_complete_title", "OfficeRequestsListDialog_confirm_complete_message", () =>
                                    {
                                        // Checked again on confirmation through the hash-checked
                                        // getters, so a request whose values were reset to zero
                                        // pays nothing and removes no farms.
                                        if (request.GetPrice() <= 0 || request.GetCount() <= 0 || request.FarmType == FarmType.None)
                                        {
                                            return;
                                        }
                                        // Farms are taken off by adding a negative count; for
                                        // example, 12 farms in stock and a request for 5 leave 7.
                                        OfficeUtils.AppendFarmsCount(request.FarmType, -request.GetCount());
                                        OfficeUtils.RemoveRequest(request);
                                        CurrencyUtils.AddMoneyCount(request.GetPrice());
                                        Messenger.Broadcast("MessengerKeys_money_count_changed");
                                        // Removed from the local list as well as the database, so
                                        // the refreshed list no longer shows it.
                                        _requests.Remove(request);
                                        _requestsList.OnItemsChanged();
                                        StaticContainer.SoundPlayer.PlaySound("19_money_get");
                                    });
        }

        public void OnCancelClicked(OfficeRequestListView view, OfficeRequest request)
        {
            // Cancelling gives no money and leaves the farm count as it was.
            OfficeUtils.RemoveRequest(request);
            _requests.Remove(request);
            _requestsList.OnItemsChanged();
        }
    }
}
