/*
 * Base tutorial prompt that shows a character picture chosen by the current scene's location and
 * forwards its buttons to a callback owner. The action button only reports the click. The skip
 * button completes every task, reports completion and hides the prompt.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
	using Branovia.BitcoinDealer.Library.View;
	using UnityEngine;
	using UnityEngine.UI;

	public class TaskView : MonoBehaviour
	{
		[SerializeField]
		protected Button _actionButton;

		[SerializeField]
		protected Image _characterImage;

		[Tooltip("Order by Location enum")]
		[SerializeField]
		protected Sprite[] _characterSprites;

		[SerializeField]
		protected Button _skipButton;

		protected TaskItem _taskItem;
		/// <summary>
		/// Must be set before a button is pressed or Hide runs, as both call it without a null
		/// check.
		/// </summary>
		private TaskView.ICallback _callback;

		public TaskView.ICallback Callback
		{
			get { return this._callback; }
			set { this._callback = value; }
		}
		#region ICallback
		public interface ICallback
		{
			void OnActionClicked(TaskView view);
			void OnHidden(TaskView view);
			void OnTaskCompleted();
		}
		#endregion //ICallback
		protected virtual void Start()
		{
			_actionButton.onClick.AddListener(delegate {
				_callback.OnActionClicked(this);
			});
			_skipButton.onClick.AddListener(delegate {
				TaskUtils.SkipTasks();
				_callback.OnTaskCompleted();
				Hide();
			});
		}

		/// <summary>
		/// Notifies the callback first, then deactivates the object and removes only this
		/// component, leaving the GameObject in the scene.
		/// </summary>
		public void Hide()
		{
			_callback.OnHidden(this);
			gameObject.SetActive(false);
			Destroy(this);
		}

		public virtual void Setup(TaskItem taskItem)
		{
			_taskItem = taskItem;

			// Indexes the sprites by the scene location's enum value, so the array must follow
			// that enum's order and cover each value.
			_characterImage.sprite = _characterSprites[(int) FindObjectOfType<BitcoinCommonScene>().Location];
		}
	}
}
