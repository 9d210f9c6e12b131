/*
 * Tests DialogsContainer on its own: the back key against the top dialog, the confirm dialog's two
 * buttons, and toasts with localised formatted text, plus the bounds KeyboardChooseCountView keeps
 * while typing and deleting. The constructor builds a fresh container for each test and records
 * every count change in _count.
 */
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BitcoinDealer.Tests.ViewTests;

namespace BitcoinDealer.Tests
{
    /// <summary>
    /// The dialog container (back key, confirmation, toast) and the count view's bounds, with the English strings.
    /// </summary>
    public class DialogTests
    {
        private readonly DialogsContainer _container;
        /// <summary>
        /// Stays -1 until the container reports a count, so a -1 at the end means no report came.
        /// </summary>
        private int _count = -1;

        public DialogTests()
        {
            new ViewTests();
            new GameObject().AddComponent<StaticContainer>();
            _container = new GameObject().AddComponent<DialogsContainer>();
            _container.AddCountChangeListener(count => _count = count);
        }

        private TwoButtonsDialog ShowConfirm(System.Action onYes)
        {
            _container.ShowTwoButtonsDialog("stats_dialog_repair_confirm_title", new object[0],
                "stats_dialog_repair_confirm_message", new object[] { 25 }, () => onYes());
            // 0.02 s lets the dialog appear before it is looked up among the container's children.
            StandIn.Step(0.02f);
            return _container.GetComponentInChildren<TwoButtonsDialog>();
        }

        [Fact]
        public void BackKeyHidesTheTopDialogAndConfirmAloneRunsThePositiveHandler()
        {
            int yes = 0;
            var dialog = ShowConfirm(() => yes++);
            Assert.Equal(1, _count);
            Assert.Equal("Repair farm", Field<LocalizedText>(dialog, "_titleText").GetComponent<Text>().text);
            Assert.Equal("Repair this farm for $25?", Field<LocalizedText>(dialog, "_messageText").GetComponent<Text>().text);

            // OnBackKey returns true when it hides a dialog and false when none is left.
            Assert.True(_container.OnBackKey());
            StandIn.Step(0.02f);
            Assert.False(_container.OnBackKey());
            Assert.Equal(0, _count);

            // The negative button closes without running the handler; the positive one runs it
            // once and also closes.
            Field<Button>(ShowConfirm(() => yes++), "_negativeButton").onClick.Invoke();
            StandIn.Step(0.02f);
            Assert.Equal(0, yes);

            Field<Button>(ShowConfirm(() => yes++), "_positiveButton").onClick.Invoke();
            StandIn.Step(0.02f);
            Assert.Equal(1, yes);
            Assert.Equal(0, _count);
        }

        [Fact]
        public void ToastShowsTheLocalisedFormattedTextThenGoes()
        {
            _container.ShowToast("error_format_string", "no network");
            _container.ShowToast("Toast_no_enough_money");
            var toasts = _container.GetComponentsInChildren<Toast>();
            Assert.Equal("Error: no network", Field<LocalizedText>(toasts[0], "_text").GetComponent<Text>().text);
            Assert.Equal("Not enough money", Field<LocalizedText>(toasts[1], "_text").GetComponent<Text>().text);

            StandIn.Run(3f);
            Assert.Empty(_container.GetComponentsInChildren<Toast>());
            // The toasts went away without any count report, so they are not counted as dialogs.
            Assert.Equal(-1, _count);
        }

        [Fact]
        public void CountViewKeepsTheCountWithinItsBounds()
        {
            var view = new GameObject().AddComponent<KeyboardChooseCountView>();
            long reported = -1;
            view.OnCountChanged += (count, rate) => reported = count;
            view.CountTextKey = "money_format";
            // The count starts at 5. Typing 9 and then 9 is held at 120, and two deletions bring
            // it back to 5.
            view.Setup(3, 5, 120, null);
            Assert.Equal(5, view.Count);

            view.OnNumberInput(9);
            view.OnNumberInput(9);
            Assert.Equal(120, reported);
            Assert.Equal("$120", view.CountText.GetComponent<Text>().text);

            view.OnDeleteNumber();
            view.OnDeleteNumber();
            Assert.Equal(5, view.Count);
        }
    }
}
