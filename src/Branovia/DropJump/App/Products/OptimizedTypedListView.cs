/*
 * A typed list view that is told of single changes, so only the row concerned is refilled,
 * removed or added and the other rows stay as they are.
 */
using UnityEngine;

namespace Branovia.DropJump.App.Products
{
    public class OptimizedTypedListView : TypedListView
    {
        public void OnItemChanged(int position)
        {
            _adapter.SetupView(position, _adapter.GetViewTypeNumber(position), _items[position]);
        }

        public void OnItemRemoved(int position)
        {
            Destroy(_items[position]);
            _items.RemoveAt(position);
        }

        public void OnItemAdded(int position)
        {
            GameObject item = CreateItem(position);
            if (position < _items.Count)
            {
                item.transform.SetSiblingIndex(_items[position].transform.GetSiblingIndex());
            }
            _items.Insert(position, item);
        }
    }
}
