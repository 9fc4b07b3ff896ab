/*
 * Caches one value per key, made by a creator function, so lookups take no lock while additions
 * happen under a lock. Get reads the current dictionary; on a miss AddValue calls the creator
 * outside the lock. Inside the lock it either creates the first dictionary or copies the existing
 * one, adds the value and swaps the reference, so a copy is never visible to readers while it is
 * being filled.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private Dictionary<TKey, TValue> _store;
        
        private readonly Func<TKey, TValue> _creator;
        private readonly object _lock = new object ();

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
                throw new ArgumentNullException("creator");
 
            _creator = creator;
        }
 
        public TValue Get(TKey key)
        {
            if (_store == null)
                return AddValue(key);
 
            TValue value;
            if (!_store.TryGetValue(key, out value))
                return AddValue(key);
 
            return value;
        }
 
        private TValue AddValue(TKey key)
        {
            // The creator runs before the lock, so racing threads may each create a value for one
            // key; only the first one stored is kept and returned to later callers.
            TValue value = _creator(key);
 
            lock (_lock)
            {
                if (_store == null)
                {
                    _store = new Dictionary<TKey, TValue>();
                    _store[key] = value;
                }
                else
                {
                    // double check locking
                    TValue tempValue;
                    // Another thread may have stored the key between this thread's unlocked miss
                    // and taking the lock; its value wins.
                    if (_store.TryGetValue (key, out tempValue)) 
                    {
                        return tempValue;
                    }

                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = value;

                    _store = newStore;
                }
                
                return value;
            }
        }
    }
}
