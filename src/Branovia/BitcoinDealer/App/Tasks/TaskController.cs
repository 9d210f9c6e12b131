/*
 * Runs the tutorial in a scene: shows the current task's prompt when the task belongs to the scene's
 * location, forwards clicks and player events to the current task, records completions and pays
 * the reward of a reward task the first time it is completed.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.Library;
using Branovia.PotatoBaron.Game;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Tasks
{
    public class TaskController : MonoBehaviour, ITaskEventHandler, TaskItem.ITaskCallback, TaskView.ICallback
    {
        /// <summary>
        /// The reward shown by TextTaskView's reward line.
        /// </summary>
        private const long RewardValue = TaskUtils.DepositTaskTargetValue / 2;

        [Tooltip("Order by TaskViewType enum")]
        [SerializeField]
        private GameObject[] _taskViewPrefabs;

        private TaskItem _taskItem;
        private TaskView _taskView;

        private void Start()
        {
            ShowTask(TaskUtils.GetCurrentTask());
        }

        /// <summary>
        /// Hides the prompt on screen and shows the task's own, if the task is at this scene's
        /// location. The item becomes current only after OnTaskShown, so a task that completes
        /// itself there (Finish) stays on screen until it is dismissed.
        /// </summary>
        public void ShowTask(Task task)
        {
            if (_taskView != null)
            {
                _taskView.Hide();
            }
            _taskItem = null;

            TaskItem item = TaskItem.Items[task];
            if (item == null || item.TargetLocation != FindObjectOfType<BitcoinCommonScene>().Location)
            {
                return;
            }

            TaskView view = Instantiate(_taskViewPrefabs[(int) item.TaskViewType], FindObjectOfType<TaskParent>().transform)
                .GetComponent<TaskView>();
            view.Callback = this;
            view.Setup(item);
            item.OnTaskShown(view, this);

            _taskItem = item;
            _taskView = view;
        }

        public void OnTaskCompleted()
        {
            ShowTask(TaskUtils.GetCurrentTask());
        }

        public void SetTaskCompleted(Task task, bool completed)
        {
            bool wasCompleted = TaskUtils.IsTaskCompleted(task);
            TaskUtils.SetTaskCompleted(task, completed);

            if (completed && !wasCompleted)
            {
                AnalyticsUtils.SendTaskCompleted(task);
                if (TaskItem.Items[task].Reward)
                {
                    CurrencyUtils.AddMoneyCount(RewardValue);
                    Messenger.Broadcast("MessengerKeys_money_count_changed");
                }
            }
        }

        public void OnActionClicked(TaskView view)
        {
            _taskItem.OnActionClicked(view, this);
        }

        public void OnHidden(TaskView view)
        {
            if (_taskView == view)
            {
                _taskView = null;
            }
        }

        public void OnActionClicked()
        {
            if (_taskView != null)
            {
                OnActionClicked(_taskView);
            }
        }

        public void OnFarmPurchased(FarmType farmType)
        {
            if (_taskItem != null)
            {
                _taskItem.OnFarmPurchased(_taskView, farmType, this);
            }
        }

        public void OnFarmApplied(FarmType farmType)
        {
            if (_taskItem != null)
            {
                _taskItem.OnFarmApplied(_taskView, farmType, this);
            }
        }

        public void OnCurrencyChanged(Currency currency)
        {
            if (_taskItem != null)
            {
                _taskItem.OnCurrencyChanged(_taskView, currency, this);
            }
        }

        public void OnMoneyDeposited(long bankMoneyCount)
        {
            if (_taskItem != null)
            {
                _taskItem.OnMoneyDeposited(_taskView, bankMoneyCount, this);
            }
        }

        public void OnCurrencyPurchased(long moneySpent)
        {
            if (_taskItem != null)
            {
                _taskItem.OnCurrencyPurchased(_taskView, moneySpent, this);
            }
        }

        public void OnPackageOrdered(Package package)
        {
            if (_taskItem != null)
            {
                _taskItem.OnPackageOrdered(_taskView, package, this);
            }
        }
    }
}
