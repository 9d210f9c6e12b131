/*
 * Moves dollars between the player's cash and bank account, charging a commission on the side the
 * money leaves. Awake caches the dollar format key, whether a task locks bank actions, and the
 * scene location. Start wires the withdraw and deposit count views, caps each so that the amount
 * plus its commission fits the balance, and then selects a side. SetSelectedType hands the shared
 * keyboard to one view and refreshes the preview, and OnCountChanged redraws the resulting
 * balances on each count change. The accept button applies the transfer once, broadcasts both
 * balance messages and hides the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;

namespace Branovia.BitcoinDealer.App.Computer
{
    using Library;

    public class PcBankDialog : Dialog
    {
        /// <summary>
        /// Commission rates as fractions of the moved amount: the first applies when the scene
        /// location is Map.Location.Comp, the second everywhere else, and neither applies with the
        /// NoCommission purchase.
        /// </summary>
        public const double PcComissionValue = 0.02;
        public const double ComissionValue = 0.03;

        [SerializeField]
        private Button _withdrawViewButton = null;
        [SerializeField]
        private KeyboardChooseCountView _withdrawCountView = null;
        [SerializeField]
        private LocalizedText _withdrawAccountValueText = null;
        [SerializeField]
        private LocalizedText _withdrawCashValueText = null;

        [SerializeField]
        private Button _depositViewButton = null;
        [SerializeField]
        private KeyboardChooseCountView _depositCountView = null;
        [SerializeField]
        private LocalizedText _depositCashValueText = null;
        [SerializeField]
        private LocalizedText _depositAccountValueText = null;

        [SerializeField]
        private LocalizedText _commisionInfoText = null;
        [SerializeField]
        private Keyboard _keyboard = null;

        [SerializeField]
        private Button _acceptButton = null;
        [SerializeField]
        private Button _cancelButton = null;
        [SerializeField]
        private Sprite _selectedSprite = null;
        [SerializeField]
        private Sprite _notSelectedSprite = null;

        /// <summary>
        /// Set in Start and cleared when accept begins applying a transfer, so a second accept
        /// click before Hide completes does nothing.
        /// </summary>
        private bool _active = false;
        /// <summary>
        /// The count view of the selected side; accept and the preview read the count from it.
        /// </summary>
        private KeyboardChooseCountView _selectedCountView = null;
        private Type _selectedType;
        private string _dollarFormatKey;
        /// <summary>
        /// When true, Start also caps deposits by the task's maximum and SetSelectedType refuses to
        /// switch to withdraw.
        /// </summary>
        private bool _lockedByTask = false;
        private Map.Location _location;

        private void Awake()
        {
            _dollarFormatKey = CurrencyItem.Items[Currency.Dollar].FormatKey;
            _lockedByTask = Tasks.TaskUtils.BankActionsLocked();
            _location = FindObjectOfType<BitcoinCommonScene>().Location;
        }

        protected override void Start()
        {
            base.Start();
            _active = true;

            _withdrawViewButton.onClick.AddListener(delegate
            {
                SetSelectedType(Type.Withdraw);
            });
            _withdrawCountView.OnCountChanged += OnCountChanged;
            _withdrawCountView.CountTextKey = _dollarFormatKey;
            var bankMoney = CurrencyUtils.GetBankMoneyCount();
            // The cap solves amount * (1 + rate) <= balance: a bank balance of 1000 at the 0.03
            // rate gives 1000 / 1.03 = 970.87, cast to 970. Math.Max keeps the bound at 0 for a
            // negative balance.
            _withdrawCountView.Setup(1, 0, Math.Max(0, (long)(bankMoney / (1.0d + GetCommissionPart()))), null);

            _depositViewButton.onClick.AddListener(delegate
            {
                SetSelectedType(Type.Deposit);
            });
            _depositCountView.OnCountChanged += OnCountChanged;
            _depositCountView.CountTextKey = _dollarFormatKey;
            var money = CurrencyUtils.GetMoneyCount();
            if (!_lockedByTask)
            {
                _depositCountView.Setup(1, 0, Math.Max(0, (long)(money / (1.0d + GetCommissionPart()))), null);
            }
            else
            {
                // Under a task lock the deposit bound is the smaller of the task's maximum deposit
                // value and the commission-adjusted cash cap.
                _depositCountView.Setup(1, 0, Math.Min(Tasks.TaskUtils.GetBankMaxDepositValue(), Math.Max(0, (long)(money / (1.0d + GetCommissionPart())))), null);
            }

            _acceptButton.onClick.AddListener(delegate
            {
                if (_active)
                {
                    // check
                    var count = _selectedCountView.Count;
                    Debug.Log("[PcBankDialog] _acceptButton.onClick : " + count);
                    // A zero count returns before _active is cleared, so the dialog stays open and
                    // usable.
                    if (count == 0)
                    {
                        return;
                    }

                    // apply
                    _active = false;
                    switch (_selectedType)
                    {
                        case Type.Withdraw:
                            {
                                // Clamps the count to the bank balance read now, not the one Start
                                // used for the view's bound.
                                count = MathA.Clamp(count, 0, CurrencyUtils.GetBankMoneyCount());
                                // The bank pays the amount plus its commission, while the cash
                                // receives only the amount.
                                CurrencyUtils.AddBankMoneyCount(-count - GetComissionValue(count));
                                CurrencyUtils.AddMoneyCount(count);
                                StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
                            }
                            break;

                        case Type.Deposit:
                            {
                                count = MathA.Clamp(count, 0, CurrencyUtils.GetMoneyCount());
                                CurrencyUtils.AddBankMoneyCount(count);
                                // For a deposit the cash side pays the commission while the bank
                                // receives the plain amount; the task controller is told the
                                // amount without commission.
                                CurrencyUtils.AddMoneyCount(-count - GetComissionValue(count));
                                FindObjectOfType<Tasks.TaskController>().OnMoneyDeposited(count);
                                StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1f);
                            }
                            break;
                    }
                    // Both balances change on either path, so both messages go out before the
                    // dialog hides.
                    Messenger.Broadcast("MessengerKeys_money_count_changed");
                    Messenger.Broadcast("MessengerKeys_bank_money_count_changed");

                    Hide();
                }
            });
            _cancelButton.onClick.AddListener(Hide);

            _keyboard.HideImmediately();
            // With a task lock the dialog opens on deposit; this call also draws the first
            // preview.
            SetSelectedType(_lockedByTask ? Type.Deposit : Type.Withdraw);
        }

        /// <summary>
        /// Returns the commission rate as a fraction: 0 with the NoCommission purchase, otherwise
        /// 0.02 at the Comp location and 0.03 elsewhere.
        /// </summary>
        private double GetCommissionPart()
        {
            // check premFeature state
            bool hasPurchase = BitcoinStaticContainer.PremFeaturesState.HasPurchase(Branovia.BitcoinDealer.App.PremShop.PremPurchase.NoCommission);
            return hasPurchase ? 0d : (_location == Map.Location.Comp ? PcComissionValue : ComissionValue);
        }

        private long GetComissionValue(long processingValue)
        {
            if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(Branovia.BitcoinDealer.App.PremShop.PremPurchase.NoCommission))
            {
                return 0;
            }

            // The commission is the amount times the rate passed through MathA.Ceil, but at least
            // 1 for any positive amount. For example, 970 at 0.03 gives 29.1 before MathA.Ceil,
            // and an amount of 0 gives 0.
            return MathA.Max(processingValue > 0 ? 1L : 0L, MathA.Ceil(processingValue * GetCommissionPart()));
        }

        private void OnCountChanged(long count, long rate)
        {
            Debug.Log("[PcBankDialog] OnCountChanged: " + count + "; " + rate + ";");
            // The info text gets the rate times 100 as a percentage, along with the commission for
            // the current count.
            var comission = GetComissionValue(count);
            if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(Branovia.BitcoinDealer.App.PremShop.PremPurchase.NoCommission))
            {
                _commisionInfoText.SetText("PcBankDialog_no_commision_info");
            }
            else
            {
                _commisionInfoText.SetText("PcBankDialog_comission_info", GetCommissionPart() * 100, comission);
            }

            // Only the labels of the selected side are refreshed, each showing a balance after the
            // amount and commission are applied the way accept applies them.
            switch (_selectedType)
            {
                case Type.Withdraw:
                    {
                        _withdrawAccountValueText.SetText(_dollarFormatKey, CurrencyUtils.GetBankMoneyCount() - count - comission);
                        _withdrawCashValueText.SetText(_dollarFormatKey, CurrencyUtils.GetMoneyCount() + count);
                    }
                    break;

                case Type.Deposit:
                    {
                        _depositCashValueText.SetText(_dollarFormatKey, CurrencyUtils.GetMoneyCount() - count - comission);
                        _depositAccountValueText.SetText(_dollarFormatKey, CurrencyUtils.GetBankMoneyCount() + count);
                    }
                    break;
            }
        }

        private void SetSelectedType(Type type)
        {
            // Under a task lock a withdraw request is ignored and the current selection stays.
            if (_lockedByTask && type == Type.Withdraw)
            {
                return;
            }

            _selectedType = type;
            switch (_selectedType)
            {
                case Type.Withdraw:
                    {
                        _selectedCountView = _withdrawCountView;
                        // Only the selected view gets the keyboard; the other view's keyboard
                        // reference is set to null.
                        _withdrawCountView.Keyboard = _keyboard;
                        _depositCountView.Keyboard = null;
                        // The button sprites are swapped only when both sprites are assigned.
                        if (_selectedSprite != null && _notSelectedSprite != null)
                        {
                            _withdrawViewButton.GetComponent<Image>().sprite = _selectedSprite;
                            _depositViewButton.GetComponent<Image>().sprite = _notSelectedSprite;
                        }
                    }
                    break;

                case Type.Deposit:
                    {
                        _selectedCountView = _depositCountView;
                        _withdrawCountView.Keyboard = null;
                        _depositCountView.Keyboard = _keyboard;
                        if (_selectedSprite != null && _notSelectedSprite != null)
                        {
                            _withdrawViewButton.GetComponent<Image>().sprite = _notSelectedSprite;
                            _depositViewButton.GetComponent<Image>().sprite = _selectedSprite;
                        }
                    }
                    break;
            }
            // Moves the selected view last among its siblings, which draws it above the other view
            // in a Unity UI layout.
            _selectedCountView.GetComponent<RectTransform>().SetAsLastSibling();

            // Refreshes the preview for the count the newly selected view already holds.
            OnCountChanged(_selectedCountView.Count, _selectedCountView.Rate);
        }

        /// <summary>
        /// Inside this class, Type names this enum rather than System.Type.
        /// </summary>
        private enum Type
        {
            Withdraw,
            Deposit,
        }
    }
}
