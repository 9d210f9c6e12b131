/*
 * Wires the office screen's three buttons to open the orders, requests and office inventory
 * dialogs. Each click looks up the dialog container at that moment, so nothing is cached between
 * clicks.
 */
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Office
{
    public class OfficeScene : MonoBehaviour
    {
        [SerializeField] private Button _ordersButton;
        [SerializeField] private Button _requestsButton;
        [SerializeField] private Button _officeInventoryButton;

        // Engine methods

        private void Start()
        {
            _ordersButton.onClick.AddListener(() =>
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowOfficeOrdersDialog();
            });
            _requestsButton.onClick.AddListener(() =>
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowOfficeRequestsDialog();
            });
            _officeInventoryButton.onClick.AddListener(() =>
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowOfficeInventoryDialog();
            });
        }
    }
}
