/*
 * A list of rows, one per adapter position, each an instance of the item template placed under the
 * list in position order. The adapter gives the row count and fills a row; the owner reports
 * changes: all items, one changed item or one removed item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.View
{
    public class ListView : MonoBehaviour
    {
        public interface IListAdapter
        {
            int GetItemsCount();

            void SetupView(int position, GameObject itemObject);
        }

        [SerializeField]
        private GameObject _itemPrefab;

        private IListAdapter _adapter;
        private readonly List<GameObject> _items = new List<GameObject>();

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
                GameObject item = Instantiate(_itemPrefab, transform);
                item.SetActive(true);
                _items.Add(item);
                _adapter.SetupView(i, item);
            }
        }

        public void OnItemChanged(int position)
        {
            _adapter.SetupView(position, _items[position]);
        }

        public void OnItemRemoved(int position)
        {
            Destroy(_items[position]);
            _items.RemoveAt(position);
        }
    }
}
