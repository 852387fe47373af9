using System;
using System.Collections.Generic;
using System.Threading;

namespace Framework.Utility
{
    /// <summary>
    /// Keeps one value per key, created on first request; lookups share a read lock and creation
    /// takes the write lock.
    /// </summary>
    public abstract class ReaderWriterCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();
        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Returns the value kept for key; when none is kept, create is called under the write
        /// lock and its result kept, so a key is never created twice.
        /// </summary>
        protected TValue FetchOrCreateItem(TKey key, Func<TValue> create)
        {
            TValue item;
            _rwLock.EnterReadLock();
            try
            {
                if (_cache.TryGetValue(key, out item))
                {
                    return item;
                }
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
            _rwLock.EnterWriteLock();
            try
            {
                if (!_cache.TryGetValue(key, out item))
                {
                    item = create();
                    _cache[key] = item;
                }
                return item;
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }
    }
}
