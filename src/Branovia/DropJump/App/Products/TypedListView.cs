/*
 * A list of rows of several view types: for each adapter position the row is an instance of the
 * item template of that position's type, placed under the list in position order and filled by
 * the adapter. OnItemsChanged rebuilds every row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.DropJump.App.Products
{
    public class TypedListView : MonoBehaviour
    {
        public interface IListAdapter
        {
            int GetItemsCount();

            int GetViewTypeNumber(int position);

            void SetupView(int position, int type, GameObject itemObject);
        }

        /// <summary>
        /// One template per view type, indexed by the type number.
        /// </summary>
        [SerializeField]
        private GameObject[] _itemPrefabs;

        protected IListAdapter _adapter;
        protected readonly List<GameObject> _items = new List<GameObject>();

        public void SetAdapter(IListAdapter adapter)
        {
            _adapter = adapter;
            OnItemsChanged();
        }

        public void OnItemsChanged()
        {
            foreach (GameObject item in _items)
            {
                Destroy(item);
            }
            _items.Clear();

            int count = _adapter.GetItemsCount();
            for (int i = 0; i < count; i++)
            {
                _items.Add(CreateItem(i));
            }
        }

        protected GameObject CreateItem(int position)
        {
            int type = _adapter.GetViewTypeNumber(position);
            GameObject item = Instantiate(_itemPrefabs[type], transform);
            item.SetActive(true);
            _adapter.SetupView(position, type, item);
            return item;
        }
    }
}
