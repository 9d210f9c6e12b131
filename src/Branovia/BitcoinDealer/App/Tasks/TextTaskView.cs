/*
 * Tutorial prompt that shows the task's localized text, adding a reward line for reward tasks.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
	using Branovia.BitcoinDealer.Library.Collections;
	using Branovia.BitcoinDealer.Library.View;
	using UnityEngine;
	using UnityEngine.UI;

	public class TextTaskView : TaskView
	{
		[SerializeField]
		protected LocalizedText _text;

		public override void Setup(TaskItem taskItem)
		{
			base.Setup(taskItem);

			// The reward line is formatted with half the deposit target, 1000 / 2 = 500, and is
			// joined to the task text by a space.
			if (taskItem.Reward) {
				_text.SetMultiText(" ", new Tuple<string, object[]>(taskItem.TextKey, new object[0]), new Tuple<string, object[]>("TaskController_reward_format", new object[] { TaskUtils.DepositTaskTargetValue / 2 }));
			} else {
				_text.SetText(taskItem.TextKey);
			}
		}
	}
}
