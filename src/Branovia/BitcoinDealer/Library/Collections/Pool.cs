/*
 * Keeps freed objects for reuse: Obtain hands out a kept object or a new one, Free keeps it again
 * (up to max objects), resetting it when it is IPoolable.
 */
using System.Collections.Generic;

namespace Branovia.BitcoinDealer.Library.Collections
{
    public abstract class Pool<T>
    {
        private readonly Stack<T> _freeObjects;
        private readonly int _max;

        protected Pool(int initialCapacity, int max)
        {
            _freeObjects = new Stack<T>(initialCapacity);
            _max = max;
        }

        protected abstract T NewObject();

        public T Obtain()
        {
            return _freeObjects.Count == 0 ? NewObject() : _freeObjects.Pop();
        }

        public void Free(T poolObject)
        {
            if (poolObject == null)
                return;
            if (_freeObjects.Count < _max)
                _freeObjects.Push(poolObject);
            var poolable = poolObject as IPoolable;
            if (poolable != null)
                poolable.Reset();
        }
    }
}
