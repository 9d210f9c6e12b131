/*
 * A static table maps each tutorial Task to a TaskItem describing it: view type, the Location
 * where it appears, a localisation text key, whether it gives a reward, and whether it is enabled
 * on iOS. The task views and a controller that implements ITaskCallback forward UI and game events
 * to the current item through the public On… methods. Each method runs the hook lambda set for
 * that item, or does nothing (or a default completion) when none is set. The hooks chain tasks by
 * calling ShowTask for the next step, mark one or several tasks completed, and may hide an open
 * dialog before calling OnTaskCompleted once at the end. Several steps open a dialog and re-show
 * their opening task if that dialog is closed before the task is completed.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using System.Collections.ObjectModel;
using Branovia.BitcoinDealer.App.Computer;
using Branovia.BitcoinDealer.App.Stats;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.Home;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.App.Currencies;

namespace Branovia.BitcoinDealer.App.Tasks
{
    /// <summary>
    /// One immutable description of a tutorial step plus its optional event hooks; instances are
    /// only meant to be looked up through Items, since the hooks are private fields that only the
    /// static initializer below assigns.
    /// </summary>
    public class TaskItem
    {
        /// <summary>
        /// Entries use indexer syntax, so a repeated key silently overwrites the earlier entry
        /// instead of throwing. Task.None maps to null, so callers must null-check a lookup. The
        /// ReadOnlyDictionary wrapper stops callers from adding or removing entries through Items.
        /// Entries without an object initializer have no hooks, so clicking their action completes
        /// them through OnActionClicked's default path. Reward tasks get an empty action handler,
        /// which suppresses that default, so they complete only from their event hook.
        /// </summary>
        public static IReadOnlyDictionary<Task, TaskItem> Items =
            new ReadOnlyDictionary<Task, TaskItem>(
                new Dictionary<Task, TaskItem>
                {
                    [Task.None] = null,
                    [Task.HomeGreeting] =
                        new TaskItem(Task.HomeGreeting, TaskViewType.TextTask, Location.Home,
                            "Task_home_greeting", false, true),
                    [Task.HomeMenuButton] =
                        new TaskItem(Task.HomeMenuButton, TaskViewType.HoleTask, Location.Home,
                            "Task_home_menu_button", false, true),
                    [Task.HomeMapButton] =
                        new TaskItem(Task.HomeMapButton, TaskViewType.HoleTask, Location.Home,
                            "Task_home_map_button", false, true),
                    [Task.HomeFarmSlot] =
                        new TaskItem(Task.HomeFarmSlot, TaskViewType.HoleTask, Location.Home,
                            "Task_home_farm_slot", false, true),
                    [Task.HomeElectricity] =
                        new TaskItem(Task.HomeElectricity, TaskViewType.HoleTask, Location.Home,
                            "Task_home_electricity", false, true),
                    [Task.MapInfo] =
                        new TaskItem(Task.MapInfo, TaskViewType.TextTask, Location.Map,
                            "Task_map_info", false, true),
                    [Task.MapHome] =
                        new TaskItem(Task.MapHome, TaskViewType.HoleTask, Location.Map,
                            "Task_map_home", false, true),
                    [Task.MapExchange] =
                        new TaskItem(Task.MapExchange, TaskViewType.HoleTask, Location.Map,
                            "Task_map_exchange", false, true),
                    [Task.MapShop] =
                        new TaskItem(Task.MapShop, TaskViewType.HoleTask, Location.Map,
                            "Task_map_shop", false, true),
                    [Task.MapOffice] =
                        new TaskItem(Task.MapOffice, TaskViewType.HoleTask, Location.Map,
                            "Task_map_office", false, true),
                    [Task.MapBookmaker] =
                        new TaskItem(Task.MapBookmaker, TaskViewType.HoleTask, Location.Map,
                            "Task_map_bookmaker", false, false),
                    [Task.MapStorage] =
                        new TaskItem(Task.MapStorage, TaskViewType.HoleTask, Location.Map,
                            "Task_map_storage", false, true),
                    [Task.ExchangeInfo] =
                        new TaskItem(Task.ExchangeInfo, TaskViewType.TextTask,
                            Location.StockExchange, "Task_exchange_info", false, true),
                    [Task.ExchangeLeftScreen] =
                        new TaskItem(Task.ExchangeLeftScreen, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_left_screen", false, true),
                    [Task.ExchangeCenterScreen] =
                        new TaskItem(Task.ExchangeCenterScreen, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_center_screen", false, true),
                    [Task.ExchangeRightScreen] =
                        new TaskItem(Task.ExchangeRightScreen, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_right_screen", false, true),
                    [Task.ExchangeMapButton] =
                        new TaskItem(Task.ExchangeMapButton, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_map_button", false, true),
                    [Task.ExchangeBankAccount] =
                        new TaskItem(Task.ExchangeBankAccount, TaskViewType.TextTask,
                            Location.StockExchange, "Task_exchange_bank_account", false, true),
                    [Task.ExchangeCurrencyBitcoin] =
                        new TaskItem(Task.ExchangeCurrencyBitcoin, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_currency_bitcoin", false, true),
                    [Task.ExchangeCurrencyEthereum] =
                        new TaskItem(Task.ExchangeCurrencyEthereum, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_currency_ethereum", false, true),
                    [Task.ExchangeCurrencyLitecoin] =
                        new TaskItem(Task.ExchangeCurrencyLitecoin, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_currency_litecoin", false, true),
                    [Task.ExchangeCurrencyDash] =
                        new TaskItem(Task.ExchangeCurrencyDash, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_currency_dash", false, true),
                    [Task.ExchangeCurrencyMonero] =
                        new TaskItem(Task.ExchangeCurrencyMonero, TaskViewType.HoleTask,
                            Location.StockExchange, "Task_exchange_currency_monero", false, true),
                    [Task.ExchangeRatesDepencies] =
                        new TaskItem(Task.ExchangeRatesDepencies, TaskViewType.TextTask,
                            Location.StockExchange, "Task_exchange_rate_depencies", false, true),
                    [Task.ShopInfo] =
                        new TaskItem(Task.ShopInfo, TaskViewType.TextTask, Location.Shop,
                            "Task_shop_info", false, true),
                    [Task.ShopMapButton] =
                        new TaskItem(Task.ShopMapButton, TaskViewType.HoleTask, Location.Shop,
                            "Task_shop_map_button", false, true),
                    [Task.ShopPremButton] =
                        new TaskItem(Task.ShopPremButton, TaskViewType.HoleTask, Location.Shop,
                            "Task_shop_prem_button", false, true),
                    [Task.ShopItemsListButton] =
                        new TaskItem(Task.ShopItemsListButton, TaskViewType.HoleTask, Location.Shop,
                            "Task_shop_items_list_button", false, true),
                    [Task.ShopItemInfo] =
                        new TaskItem(Task.ShopItemInfo, TaskViewType.HoleTask, Location.Shop,
                            "Task_shop_item_info", false, true),
                    [Task.ShopBuyFarms] = new TaskItem(Task.ShopBuyFarms, TaskViewType.TextTask,
                        Location.Shop, "Task_shop_buy_farms", true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) => { },
                        _onFarmPurchased = (TaskView view, FarmType type, ITaskCallback callback) =>
                        {
                            // Runs after each farm purchase while this task is current, counting
                            // all owned farms rather than the type just bought. With one farm the
                            // count is 1 and nothing happens; the second purchase makes it 2 and
                            // completes the task.
                            if (InventoryUtils.GetAllFarms().Count() >= 2)
                            {
                                // A single task here, so the non-generic helper is enough; no
                                // dialog is hidden because the shop stays open.
                                SetTaskCompletedAndNotify(callback, Task.ShopBuyFarms);
                            }
                        }
                    },
                    [Task.HomeOpenInventory] = new TaskItem(Task.HomeOpenInventory,
                        TaskViewType.ClickTask, Location.Home, "Task_home_open_inventory",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // FindObjectOfType returns null when no HomeScene is active; the
                            // ternary below then passes a null premium-buy handler instead of
                            // dereferencing the scene.
                            HomeScene homeScene = UnityEngine.Object.FindObjectOfType<HomeScene>();

                            // The cast on the null branch gives the conditional expression a
                            // delegate type; without it, a method group and a bare null have no
                            // common type and the expression would not compile.
                            InventoryDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowInventoryDialog(BitcoinStaticContainer.FarmsController,
                                    homeScene != null
                                        ? homeScene.OnPremBuyClicked
                                        : (InventoryDialog.PremBuyClickedHandler)null);

                            // The info step is shown while the dialog stays open, so the player
                            // reads it over the inventory.
                            callback.ShowTask(Task.HomeInventoryInfo);

                            // If the player closes the dialog before the info step marks
                            // HomeOpenInventory completed, the opening task is shown again so the
                            // tutorial can be restarted from that step.
                            dialog.AddHiddenHandler(o =>
                            {
                                if (!TaskUtils.IsTaskCompleted(Task.HomeOpenInventory))
                                {
                                    callback.ShowTask(Task.HomeOpenInventory);
                                }
                            });
                        }
                    },
                    [Task.HomeInventoryInfo] = new TaskItem(Task.HomeInventoryInfo,
                        TaskViewType.TextTask, Location.Home, "Task_home_inventory_info",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Completes the opening step and the info step together, then hides
                            // the open InventoryDialog, so the hidden handler above finds
                            // HomeOpenInventory already marked.
                            SetTasksCompletedAndNotify<InventoryDialog>(callback,
                                Task.HomeOpenInventory, Task.HomeInventoryInfo);
                        }
                    },
                    [Task.HomeApplyFarms] = new TaskItem(Task.HomeApplyFarms,
                        TaskViewType.TextTask, Location.Home, "Task_home_apply_farms",
                        true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // This parent task is not completed here; it stays open until slot 2
                            // succeeds, which marks it completed.
                            callback.ShowTask(Task.HomeApplyFarmsSlot1);
                        }
                    },
                    [Task.HomeApplyFarmsSlot1] = new TaskItem(Task.HomeApplyFarmsSlot1,
                        TaskViewType.ClenClickTask, Location.Home, string.Empty,
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Assumes a FarmViewsController exists in the scene; the call below
                            // dereferences the result without a null check.
                            FarmViewsController farmController =
                                UnityEngine.Object.FindObjectOfType<FarmViewsController>();
                            // Opens the farm selection for slot 1; the lambda runs once the
                            // selection dialog finishes, whether or not a farm was applied.
                            farmController.OnFarmButtonClick(1, dialog =>
                            {
                                // Counts working farms across all slots, not just slot 1, so any
                                // running farm satisfies this step.
                                int workingFarmsCount = InventoryUtils.GetWorkingFarms().Count();
                                // With zero working farms the player closed the dialog without
                                // applying one, so the same step is shown again.
                                if (workingFarmsCount >= 1)
                                {
                                    // The generic helper hides a SelectInventoryDialog if one is
                                    // still open before notifying.
                                    SetTasksCompletedAndNotify<SelectInventoryDialog>(callback,
                                        Task.HomeApplyFarmsSlot1);
                                }
                                else
                                {
                                    // Re-showing lets the player retry without advancing the
                                    // tutorial.
                                    callback.ShowTask(Task.HomeApplyFarmsSlot1);
                                }
                            });
                        }
                    },
                    [Task.HomeApplyFarmsSlot2] = new TaskItem(Task.HomeApplyFarmsSlot2,
                        TaskViewType.ClenClickTask, Location.Home, string.Empty,
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Same flow as slot 1, but for farm slot 2 and requiring two working
                            // farms.
                            FarmViewsController farmController =
                                UnityEngine.Object.FindObjectOfType<FarmViewsController>();
                            // Slot index 2 here pairs with the threshold of 2 below.
                            farmController.OnFarmButtonClick(2, dialog =>
                            {
                                // Example: with a farm in slot 1 only, the count is 1 and the task
                                // is re-shown; after applying one to slot 2 it becomes 2.
                                int workingFarmsCount = InventoryUtils.GetWorkingFarms().Count();
                                // A threshold of 2 assumes slot 1 already holds a working farm
                                // from the previous step.
                                if (workingFarmsCount >= 2)
                                {
                                    // Marks the parent HomeApplyFarms task without notifying; the
                                    // single OnTaskCompleted comes from the helper call that
                                    // follows.
                                    callback.SetTaskCompleted(Task.HomeApplyFarms, true);
                                    // Hides a still-open SelectInventoryDialog if present, then
                                    // notifies once for both tasks.
                                    SetTasksCompletedAndNotify<SelectInventoryDialog>(callback,
                                        Task.HomeApplyFarmsSlot2);
                                }
                                else
                                {
                                    // Below two working farms the step is shown again for another
                                    // try.
                                    callback.ShowTask(Task.HomeApplyFarmsSlot2);
                                }
                            });
                        }
                    },
                    [Task.PcInfo] = new TaskItem(Task.PcInfo, TaskViewType.TextTask,
                        Location.Comp, "Task_pc_info", false, true),
                    [Task.PcOpenStats] = new TaskItem(Task.PcOpenStats,
                        TaskViewType.ClickTask, Location.Comp, "Task_pc_open_stats",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Opens the home-type stats view; assumes a BitcoinDialogContainer is
                            // present, as the result is used without a null check.
                            StatsDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowStatsDialog(StatsDialog.Type.Home,
                                    BitcoinStaticContainer.FarmsController);

                            // The info step appears over the open stats dialog.
                            callback.ShowTask(Task.PcStatsInfo);

                            // Closing the stats dialog before PcOpenStats is marked completed
                            // brings back the opening step.
                            dialog.AddHiddenHandler(o =>
                            {
                                // PcOpenStats is only marked once the currency change succeeds, so
                                // any earlier close re-shows it.
                                if (!TaskUtils.IsTaskCompleted(Task.PcOpenStats))
                                {
                                    callback.ShowTask(Task.PcOpenStats);
                                }
                            });
                        }
                    },
                    [Task.PcStatsInfo] = new TaskItem(Task.PcStatsInfo,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_stats_info",
                        false, true)
                    {
                         _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Chains to the currency step without marking anything completed, so
                            // the stats dialog stays open for the change.
                            callback.ShowTask(Task.PcChangeCurrency);
                        }
                    },
                    [Task.PcChangeCurrency] = new TaskItem(Task.PcChangeCurrency,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_change_currency",
                        true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                        },
                        _onCurrencyChanged = (TaskView view, Currency c, ITaskCallback callback) =>
                        {
                            // The action handler above is empty, so this step completes only when
                            // a currency change is reported. It marks the opening, info and change
                            // steps together and notifies once; no dialog is hidden, so the stats
                            // view stays open for PcCurrencyChanged.
                            SetTasksCompletedAndNotify(callback,
                                new Task[] { Task.PcOpenStats, Task.PcStatsInfo, Task.PcChangeCurrency });
                            // The log line includes the newly selected currency.
                            UnityEngine.Debug.Log("[TI] _onCurrencyChanged : " + c);
                        }
                    },
                    [Task.PcCurrencyChanged] = new TaskItem(Task.PcCurrencyChanged,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_currency_changed",
                        false, true)
                    {
                        _onTaskShown = (TaskView view, ITaskCallback callback) =>
                        {
                            // Marked completed as soon as it is displayed, but without notifying,
                            // so the controller does not advance until the player clicks the
                            // action.
                            callback.SetTaskCompleted(Task.PcCurrencyChanged, true);
                        },
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // The click notifies and closes the stats dialog that was left open
                            // from PcChangeCurrency.
                            SetTasksCompletedAndNotify<StatsDialog>(callback,
                                Task.PcCurrencyChanged);
                        }
                    },
                    [Task.PcOpenBank] = new TaskItem(Task.PcOpenBank,
                        TaskViewType.ClickTask, Location.Comp, "Task_pc_open_bank",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Same open/info/re-show pattern as the stats step, using the bank
                            // dialog.
                            PcBankDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowPcBankDialog();

                            // The bank info step is shown while the bank dialog is open.
                            callback.ShowTask(Task.PcBankInfo);

                            // Closing the bank before the deposit target is reached re-shows the
                            // opening task.
                            dialog.AddHiddenHandler(o =>
                            {
                                // PcOpenBank is marked only together with PcBankDeposit, so every
                                // close before that re-shows it.
                                if (!TaskUtils.IsTaskCompleted(Task.PcOpenBank))
                                {
                                    callback.ShowTask(Task.PcOpenBank);
                                }
                            });
                        }
                    },
                    [Task.PcBankInfo] = new TaskItem(Task.PcBankInfo,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_bank_info",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Moves on to the deposit step without completing anything.
                            callback.ShowTask(Task.PcBankDeposit);
                        }
                    },
                    [Task.PcBankDeposit] = new TaskItem(Task.PcBankDeposit,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_bank_deposit",
                        true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                        },
                        _onMoneyDeposited = (TaskView view, long c, ITaskCallback callback) =>
                        {
                            // The action handler above is empty, so only deposits can finish this
                            // step. The deposited amount c is passed to AppendLong under a fixed
                            // key, and the long it returns is what is checked against the target.
                            long bankMonyCount = BitcoinStaticContainer.BitcoinDataHelper.AppendLong("TaskController_task_completed_", c);
                            // Uses >=, so a deposit that overshoots the target also completes the
                            // step; a smaller returned value leaves the task open for more
                            // deposits.
                            if (bankMonyCount >= TaskUtils.DepositTaskTargetValue)
                            {
                                // Completes all three bank steps at once and closes the bank
                                // dialog, which keeps the hidden handler from re-showing
                                // PcOpenBank.
                                SetTasksCompletedAndNotify<PcBankDialog>(callback,
                                    Task.PcOpenBank, Task.PcBankInfo, Task.PcBankDeposit);
                            }
                        }
                    },
                    [Task.PcOpenExchange] = new TaskItem(Task.PcOpenExchange,
                        TaskViewType.ClickTask, Location.Comp, "Task_pc_open_exchange",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Same pattern for the exchange dialog: open it, show the info step,
                            // and re-show on early close.
                            PcExchangeDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowPcExchangeDialog();

                            // The exchange info step appears over the open dialog.
                            callback.ShowTask(Task.PcExchangeInfo);

                            // The registered handler re-shows PcOpenExchange if the dialog closes
                            // before a purchase completes it.
                            dialog.AddHiddenHandler(o =>
                            {
                                // PcOpenExchange is marked only when a currency purchase is
                                // reported.
                                if (!TaskUtils.IsTaskCompleted(Task.PcOpenExchange))
                                {
                                    callback.ShowTask(Task.PcOpenExchange);
                                }
                            });
                        }
                    },
                    [Task.PcExchangeInfo] = new TaskItem(Task.PcExchangeInfo,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_exchange_info",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Chains to the buy step; the exchange dialog remains open.
                            callback.ShowTask(Task.PcExchangeBuyCurrency);
                        }
                    },
                    [Task.PcExchangeBuyCurrency] = new TaskItem(Task.PcExchangeBuyCurrency,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_exchange_buy_currency",
                        true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                        },
                        _onCurrencyPurchased = (TaskView view, long c, ITaskCallback callback) =>
                        {
                            // The action handler above is empty; any reported purchase completes
                            // the exchange steps, whatever the amount spent, and closes the
                            // exchange dialog.
                            SetTasksCompletedAndNotify<PcExchangeDialog>(callback,
                                Task.PcOpenExchange, Task.PcExchangeInfo, Task.PcExchangeBuyCurrency);
                        }
                    },
                     [Task.PcOpenPost] = new TaskItem(Task.PcOpenPost,
                        TaskViewType.ClickTask, Location.Comp, "Task_pc_open_post",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Same pattern for the post orders list dialog.
                            PcPostOrdersListDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowPcPostOrdersListDialog();

                            // The post info step is shown while the orders list is open.
                            callback.ShowTask(Task.PcPostInfo);

                            // The handler restores PcOpenPost if the orders list is closed before
                            // an order completes it.
                            dialog.AddHiddenHandler(o =>
                            {
                                // PcOpenPost is marked only after a package order.
                                if (!TaskUtils.IsTaskCompleted(Task.PcOpenPost))
                                {
                                    callback.ShowTask(Task.PcOpenPost);
                                }
                            });
                        }
                    },
                    [Task.PcPostInfo] = new TaskItem(Task.PcPostInfo,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_post_info",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Chains to the order step without completing anything.
                            callback.ShowTask(Task.PcPostMakeOrder);
                        }
                    },
                    [Task.PcPostMakeOrder] = new TaskItem(Task.PcPostMakeOrder,
                        TaskViewType.TextTask, Location.Comp, "Task_pc_postmake_order",
                        true, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                        },
                        _onPackageOrdered = (TaskView view, Package c, ITaskCallback callback) =>
                        {
                            // The action handler above is empty; the first ordered package of any
                            // kind completes the three post steps and hides the orders list
                            // dialog.
                            SetTasksCompletedAndNotify<PcPostOrdersListDialog>(callback,
                                Task.PcOpenPost, Task.PcPostInfo, Task.PcPostMakeOrder);
                        }
                    },
                    [Task.HomeOpenPackagesList] = new TaskItem(Task.HomeOpenPackagesList,
                        TaskViewType.ClickTask, Location.Home, "Task_home_open_packages_list",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Same pattern at home for the packages list dialog.
                            PackagesListDialog dialog = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>()
                                .ShowPackagesListDialog();

                            // The packages info step is shown while the list is open.
                            callback.ShowTask(Task.HomePackagesListInfo);

                            // Closing the list early brings back the opening step.
                            dialog.AddHiddenHandler(o =>
                            {
                                // HomeOpenPackagesList is marked only by the info step's action.
                                if (!TaskUtils.IsTaskCompleted(Task.HomeOpenPackagesList))
                                {
                                    callback.ShowTask(Task.HomeOpenPackagesList);
                                }
                            });
                        }
                    },
                    [Task.HomePackagesListInfo] = new TaskItem(Task.HomePackagesListInfo,
                        TaskViewType.TextTask, Location.Home, "Task_home_packages_list_info",
                        false, true)
                    {
                        _onActionClicked = (TaskView view, ITaskCallback callback) =>
                        {
                            // Unlike the other dialog groups, this info step itself completes the
                            // group on click, then hides the packages list.
                            SetTasksCompletedAndNotify<PackagesListDialog>(callback,
                                Task.HomeOpenPackagesList, Task.HomePackagesListInfo);
                        }
                    },
                    [Task.Finish] = new TaskItem(Task.Finish, TaskViewType.TextTask,
                        Location.Home, "Task_finish", false, true)
                    {
                        _onTaskShown = (TaskView view, ITaskCallback callback) =>
                        {
                            // The final task completes and notifies as soon as it is displayed,
                            // with no player action needed.
                            SetTaskCompletedAndNotify(callback, Task.Finish);
                        }
                    }
                });


        /// <summary>
        /// Identity of the step; OnActionClicked's default path completes this task.
        /// </summary>
        private readonly Task _task;
        /// <summary>
        /// Selects the kind of task view the UI shows for this step.
        /// </summary>
        private readonly TaskViewType _taskViewType;
        /// <summary>
        /// The Location where this task is shown.
        /// </summary>
        private readonly Location _targetLocation;
        /// <summary>
        /// Localisation key for the task text.
        /// </summary>
        private readonly string _textKey;
        /// <summary>
        /// Whether completing this step grants a reward; every item set true here also gets an
        /// empty action handler, so a later game event completes it.
        /// </summary>
        private readonly bool _reward;
        /// <summary>
        /// Platform filter flag; MapBookmaker is the only entry set to false.
        /// </summary>
        private readonly bool _enabledForIos;
        /// <summary>
        /// Mutable completion flag kept per instance.
        /// </summary>
        private bool _completed;
        /// <summary>
        /// Defaults to true, so OnActionClicked hides the view before running any hook.
        /// </summary>
        private bool _autoDismiss = true;
        /// <summary>
        /// Optional gate read by CompletionAllowed; null means completion is allowed.
        /// </summary>
        private CompletionAllowedDelegate _completionAllowed;
        /// <summary>
        /// The hook fields below are private and assigned only in Items' object initializers; a
        /// null hook makes its On… method a no-op.
        /// </summary>
        private TaskShownHandler _onTaskShown;
        /// <summary>
        /// A non-null value replaces the default completion in OnActionClicked, even if the lambda
        /// is empty.
        /// </summary>
        private ActionClickedHandler _onActionClicked;
        /// <summary>
        /// Called for each farm purchase reported to this item.
        /// </summary>
        private FarmPurchasedHandler _onFarmPurchased;
        /// <summary>
        /// Called for each farm applied to a slot; no entry in Items sets it, so OnFarmApplied
        /// returns early for every item.
        /// </summary>
        private FarmAppliedHandler _onFarmApplied;
        /// <summary>
        /// Called after the player changes the displayed currency.
        /// </summary>
        private CurrencyChangedHandler _onCurrencyChanged;
        /// <summary>
        /// Receives the deposited amount.
        /// </summary>
        private MoneyDepositedHandler _onMoneyDeposited;
        /// <summary>
        /// Receives the amount of money spent on a currency purchase.
        /// </summary>
        private CurrencyPurchasedHandler _onCurrencyPurchased;
        /// <summary>
        /// Receives the ordered package.
        /// </summary>
        private PackageOrderedHandler _onPackageOrdered;

        /// <summary>
        /// Only stores the descriptive values; hooks are left null unless an object initializer
        /// assigns them.
        /// </summary>
        public TaskItem(
            Task task, TaskViewType taskViewType, Location targetLocation, string textKey,
            bool reward, bool enabledForIos)
        {
            _task = task;
            _taskViewType = taskViewType;
            _targetLocation = targetLocation;
            _textKey = textKey;
            _reward = reward;
            _enabledForIos = enabledForIos;
        }

        /// <summary>
        /// Marks one task, then notifies; the order lets the controller see the new state when
        /// OnTaskCompleted runs.
        /// </summary>
        private static void SetTaskCompletedAndNotify(ITaskCallback callback, Task task)
        {
            callback.SetTaskCompleted(task, true);
            callback.OnTaskCompleted();
        }

        /// <summary>
        /// Marks every given task before a single notification, so the controller reacts once per
        /// batch rather than once per task. An empty array still notifies.
        /// </summary>
        private static void SetTasksCompletedAndNotify(ITaskCallback callback, params Task[] tasks)
        {
            foreach (Task task in tasks)
            {
                callback.SetTaskCompleted(task, true);
            }
            callback.OnTaskCompleted();
        }

        /// <summary>
        /// Like the non-generic overload, but it also closes the first active dialog of type T
        /// between marking and notifying, so the dialog's hidden handlers run after the tasks are
        /// marked.
        /// </summary>
        private static void SetTasksCompletedAndNotify<T>(ITaskCallback callback, params Task[] tasks)
            where T : Dialog
        {
            foreach (Task task in tasks)
            {
                callback.SetTaskCompleted(task, true);
            }
            // Unity's FindObjectOfType returns null when no active object of T exists.
            T dialog = UnityEngine.Object.FindObjectOfType<T>();
            // A missing dialog is skipped rather than treated as an error, because the player may
            // have closed it already.
            if (dialog != null)
            {
                dialog.Hide();
            }
            // Notification comes last, after the dialog is hidden.
            callback.OnTaskCompleted();
        }

        /// <summary>
        /// Called by the task view when this item is displayed; only PcCurrencyChanged and Finish
        /// set a hook here.
        /// </summary>
        public void OnTaskShown(TaskView view, ITaskCallback callback)
        {
            if (_onTaskShown == null)
            {
                return;
            }

            _onTaskShown(view, callback);
        }

        /// <summary>
        /// Returns true when no gate delegate is set; otherwise it returns whatever the gate
        /// returns.
        /// </summary>
        public bool CompletionAllowed()
        {
            if (_completionAllowed == null)
            {
                return true;
            }

            return _completionAllowed();
        }

        /// <summary>
        /// Entry point for a click on the task's action. Without a hook, the click completes this
        /// item's own task and notifies; with a hook, completion is left entirely to that hook.
        /// </summary>
        public void OnActionClicked(TaskView view, ITaskCallback callback)
        {
            // The view is hidden before the hook runs, so a hook that calls ShowTask can display a
            // new view afterwards.
            if (_autoDismiss)
            {
                view.Hide();
            }

            // An empty hook still counts as set, so the click only hides the view and completes
            // nothing.
            if (_onActionClicked != null)
            {
                _onActionClicked(view, callback);
            }
            else
            {
                // The default path used by the hook-less Text and Hole tasks.
                SetTaskCompletedAndNotify(callback, _task);
            }

        }

        /// <summary>
        /// The On… forwarders below share one shape: return if the hook is null, otherwise pass the
        /// event data through unchanged.
        /// </summary>
        public void OnFarmPurchased(TaskView view, FarmType farmType, ITaskCallback callback)
        {
            if (_onFarmPurchased == null)
            {
                return;
            }

            _onFarmPurchased(view, farmType, callback);
        }

        /// <summary>
        /// No item sets this hook, so this returns early for every entry in Items.
        /// </summary>
        public void OnFarmApplied(TaskView view, FarmType farmType, ITaskCallback callback)
        {
            if (_onFarmApplied == null)
            {
                return;
            }

            _onFarmApplied(view, farmType, callback);
        }

        /// <summary>
        /// Only PcChangeCurrency reacts to this event.
        /// </summary>
        public void OnCurrencyChanged(TaskView view, Currency currency, ITaskCallback callback)
        {
            if (_onCurrencyChanged == null)
            {
                return;
            }

            _onCurrencyChanged(view, currency, callback);
        }

        /// <summary>
        /// The parameter is named a bank count, but the PcBankDeposit hook treats it as the amount
        /// to pass to AppendLong.
        /// </summary>
        public void OnMoneyDeposited(TaskView view, long bankMoneyCount, ITaskCallback callback)
        {
            if (_onMoneyDeposited == null)
            {
                return;
            }

            _onMoneyDeposited(view, bankMoneyCount, callback);
        }

        /// <summary>
        /// Only PcExchangeBuyCurrency reacts to this event, and it ignores the amount.
        /// </summary>
        public void OnCurrencyPurchased(TaskView view, long moneySpent, ITaskCallback callback)
        {
            if (_onCurrencyPurchased == null)
            {
                return;
            }

            _onCurrencyPurchased(view, moneySpent, callback);
        }

        /// <summary>
        /// Only PcPostMakeOrder reacts to this event, whatever the package.
        /// </summary>
        public void OnPackageOrdered(TaskView view, Package package, ITaskCallback callback)
        {
            if (_onPackageOrdered == null)
            {
                return;
            }

            _onPackageOrdered(view, package, callback);
        }

        /// <summary>
        /// The getters below expose the immutable descriptive values; nothing exposes the hooks.
        /// </summary>
        public Task Task
        {
            get { return _task; }
        }

        public TaskViewType TaskViewType
        {
            get { return _taskViewType; }
        }

        public Location TargetLocation
        {
            get { return _targetLocation; }
        }

        public string TextKey
        {
            get { return _textKey; }
        }

        public bool Reward
        {
            get { return _reward; }
        }

        public bool EnabledForIos
        {
            get { return _enabledForIos; }
        }

        /// <summary>
        /// Implemented by the code that drives the tutorial; hooks use it to mark state, switch the
        /// visible task and report progress.
        /// </summary>
        public interface ITaskCallback
        {
            /// <summary>
            /// Called once after a batch of tasks has been marked completed.
            /// </summary>
            void OnTaskCompleted();

            /// <summary>
            /// Called to display another task, either the next step or the same one again after a
            /// failed attempt.
            /// </summary>
            void ShowTask(Task task);

            /// <summary>
            /// Marks a task without notifying; hooks pair it with OnTaskCompleted, or skip
            /// notifying when a later click should advance.
            /// </summary>
            void SetTaskCompleted(Task task, bool completed);
        }

        /// <summary>
        /// The hook delegate types are private, so only code inside TaskItem can build hooks of
        /// these types.
        /// </summary>
        private delegate void TaskShownHandler(TaskView view, ITaskCallback callback);

        /// <summary>
        /// Signature of the optional completion gate read by CompletionAllowed.
        /// </summary>
        private delegate bool CompletionAllowedDelegate();

        /// <summary>
        /// Each event delegate below takes the task view, the event's data and the callback.
        /// </summary>
        private delegate void ActionClickedHandler(TaskView view, ITaskCallback callback);
        private delegate void FarmPurchasedHandler(TaskView view, FarmType farmType, ITaskCallback callback);
        private delegate void FarmAppliedHandler(TaskView view, FarmType farmType, ITaskCallback callback);
        private delegate void CurrencyChangedHandler(TaskView view, Currency curency, ITaskCallback callback);
        private delegate void CurrencyMinedHandler(TaskView view, int slot, long currencyoneyValue, ITaskCallback callback);
        private delegate void MoneyDepositedHandler(TaskView view, long bankMonyCount, ITaskCallback callback);
        private delegate void CurrencyPurchasedHandler(TaskView view, long moneSpent, ITaskCallback callback);
        private delegate void PackageOrderedHandler(TaskView view, Package packge, ITaskCallback callback);
    }
}
