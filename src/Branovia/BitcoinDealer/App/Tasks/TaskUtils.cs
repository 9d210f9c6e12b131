/*
 * Tracks tutorial progress as per-task flags in the game's data helper, under keys made of a fixed
 * prefix plus the task's enum name. Gates and the current task are derived from those flags.
 * Selling farms and bank actions are unlocked by specific completed tasks, the current task comes
 * from a scan of the ordered task list, and skipping marks every task done at once.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
	using Branovia.PotatoBaron.Game;
	using System.Linq;

	public static class TaskUtils
	{
		public const long DepositTaskMaxValue = 1500L;
		public const long DepositTaskTargetValue = 1000L;
		public const string DepositTaskValuePref = TaskCompletePrefPrefix;
		private const string TaskCompletePrefPrefix = "TaskController_task_completed_";

		public static bool IsTaskCompleted(Task task)
		{
			// Task.None always counts as completed; any other task counts once its stored flag is
			// above zero.
			return task == Task.None || BitcoinStaticContainer.BitcoinDataHelper.GetLong(TaskCompletePrefPrefix + task) > 0;
		}

		public static void SetTaskCompleted(Task task, bool completed)
		{
			BitcoinStaticContainer.BitcoinDataHelper.SetLong(TaskCompletePrefPrefix + task, completed ? 1 : 0);
		}

		public static bool SellFarmAllowed()
		{
			return IsTaskCompleted(Task.HomeApplyFarms);
		}

		public static bool BankActionsLocked()
		{
			return !IsTaskCompleted(Task.PcBankDeposit);
		}

		public static long GetBankMaxDepositValue()
		{
			// Subtracts from 1500 the value stored under the bare prefix key, the same key
			// DepositTaskValuePref names; with 400 stored the limit is 1100.
			return DepositTaskMaxValue - BitcoinStaticContainer.BitcoinDataHelper.GetLong(TaskCompletePrefPrefix);
		}

		public static Task GetCurrentTask() 
		{
			var tasks = TaskItem.Items
				.Select(e => e.Key)
				.OrderBy(t => (int) t)
				.ToArray();
			// Walks from the highest-ordered task down and stops at the first completed one,
			// returning the task after it. With A, B, C in order and B done, C is returned even if
			// A is not, and if C is done the result is None.
			for (var i = tasks.Length - 1; i >= 0; i--) {
				var t = tasks[i];
				if (IsTaskCompleted(t)) {
					if (i + 1 < tasks.Length)
						return tasks[i + 1];
					return Task.None;
				}
			}
			// Reached only when no listed task counts as completed, and gives the second task in
			// order.
			return tasks[1];
		}

		public static void SkipTasks()
		{
			// Marks every listed task completed, then reports one completion with Task.None.
			foreach (var t in TaskItem.Items.Keys)
				SetTaskCompleted(t, true);
			AnalyticsUtils.SendTaskCompleted(Task.None);
		}
	}
}
