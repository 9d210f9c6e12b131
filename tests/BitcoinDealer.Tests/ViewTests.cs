/*
 * Exercises the UI library's components on bare GameObjects, with the test class itself acting as
 * adapter for both list view kinds over one list of strings. Rows steps the runtime once so
 * pending list updates apply, then joins every Text child in hierarchy order. The typed adapter
 * gives view type 1 to items starting with '#' and prefixes each row with its type number, so
 * "#new" renders as "1#new". Field reads non-public fields by reflection to reach component wiring
 * such as a dialog's close button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using Branovia.DropJump.App.Products;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>
    /// The UI library's rules: dialog hiding, list rows following their adapter, the countdown's end.
    /// </summary>
    public class ViewTests : ListView.IListAdapter, TypedListView.IListAdapter
    {
        /// <summary>
        /// Tests change this list first and then notify the view of the same position, so the count
        /// and items agree when the view asks for them.
        /// </summary>
        private readonly List<string> _items = new List<string>();

        public ViewTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-ui-" + Guid.NewGuid()));
            StandIn.Reset();
        }

        /// <summary>A serialized field of a component, by name (the scene's part).</summary>
        internal static T Field<T>(object owner, string name)
        {
            // Walks up the base types until a field of that name is found; a missing name ends in
            // an exception once the walk passes object.
            for (Type t = owner.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T) f.GetValue(owner);
            }
        }

        public int GetItemsCount() { return _items.Count; }

        /// <summary>
        /// Type 1 for "#" items picks the second template, so "#new" is built from the "marked"
        /// one.
        /// </summary>
        int TypedListView.IListAdapter.GetViewTypeNumber(int position) { return _items[position].StartsWith("#") ? 1 : 0; }

        void ListView.IListAdapter.SetupView(int position, GameObject itemObject) { itemObject.GetComponent<Text>().text = _items[position]; }

        void TypedListView.IListAdapter.SetupView(int position, int type, GameObject itemObject) { itemObject.GetComponent<Text>().text = type + _items[position]; }

        private static string Rows(Component list)
        {
            StandIn.Step(0.02f);
            return string.Join(",", list.GetComponentsInChildren<Text>().Select(t => t.text));
        }

        [Fact]
        public void DialogHidesOnceAndTellsItsHiddenHandlersOnce()
        {
            var dialog = new GameObject().AddComponent<Dialog>();
            int hidden = 0;
            // A null handler is added next to a real one, and the real one calls Hide again from
            // inside its own notification.
            dialog.AddHiddenHandler(null);
            dialog.AddHiddenHandler(d => { hidden++; d.Hide(); });
            dialog.Show((RectTransform) new GameObject().transform);
            StandIn.Step(0.02f);

            // The close button and a direct Hide both run before the step, yet hidden stays 1, and
            // Unity's overloaded == null shows the dialog destroyed.
            Field<Button>(dialog, "_closeButton").onClick.Invoke();
            dialog.Hide();
            StandIn.Step(0.02f);

            Assert.Equal(1, hidden);
            Assert.True(dialog == null);
        }

        [Fact]
        public void ListViewMakesChangesAndRemovesRowsAsItsAdapterSays()
        {
            var list = new GameObject().AddComponent<ListView>();
            _items.AddRange(new[] { "a", "b", "c" });
            list.SetAdapter(this);
            Assert.Equal("a,b,c", Rows(list));

            // A change and a removal are both notified before one Rows call, and both appear.
            _items[1] = "B";
            list.OnItemChanged(1);
            _items.RemoveAt(0);
            list.OnItemRemoved(0);
            Assert.Equal("B,c", Rows(list));

            _items.Add("d");
            list.OnItemsChanged();
            Assert.Equal("B,c,d", Rows(list));
        }

        [Fact]
        public void TypedListViewUsesEachTypesTemplateAndKeepsRowsInPositionOrder()
        {
            var list = new GameObject().AddComponent<OptimizedTypedListView>();
            var templates = new[] { new GameObject("plain"), new GameObject("marked") };
            foreach (var template in templates)
                template.AddComponent<Text>();
            // Sets the non-public template array, so type 0 clones "plain" and type 1 clones
            // "marked".
            typeof(TypedListView).GetField("_itemPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, templates);
            _items.AddRange(new[] { "a", "b", "#new" });
            list.SetAdapter(this);
            Assert.Equal("0a,0b,1#new", Rows(list));

            _items.Insert(2, "c");
            list.OnItemAdded(2);
            _items.RemoveAt(0);
            list.OnItemRemoved(0);
            _items[0] = "B";
            list.OnItemChanged(0);
            Assert.Equal("0B,0c,1#new", Rows(list));
            // The last child is the clone of "marked", so rows stay in position order even after
            // an insert before it.
            Assert.Equal("marked(Clone)", list.transform.GetChild(list.transform.childCount - 1).name);
        }

        [Fact]
        public void CountdownShowsTheTimeLeftAndEndsOnceAtItsTime()
        {
            var timer = new GameObject().AddComponent<CountdownTimer>();
            int ended = 0;
            timer.OnCountdownEnd += () => ended++;

            // Started an hour ago with a length of two hours and half a second, just under
            // 1:00:00.5 remains, shown as 01:00:01, so a part second counts as a whole one.
            timer.StartCountdown(DateTime.UtcNow.Ticks - TimeSpan.TicksPerHour, 2 * TimeSpan.TicksPerHour + TimeSpan.TicksPerSecond / 2);
            StandIn.Step(0.02f);
            Assert.Equal("01:00:01", timer.GetComponent<Text>().text);

            timer.StartCountdown(DateTime.UtcNow.Ticks, TimeSpan.TicksPerSecond / 5);
            StandIn.Step(0.02f);
            Assert.Equal(0, ended);
            // Sleeping 250 ms passes the 200 ms length in wall-clock time; the next two steps fire
            // the end event once and leave 00:00:00.
            Thread.Sleep(250);
            StandIn.Step(0.02f);
            StandIn.Step(0.02f);
            Assert.Equal(1, ended);
            Assert.Equal("00:00:00", timer.GetComponent<Text>().text);
        }
    }
}
