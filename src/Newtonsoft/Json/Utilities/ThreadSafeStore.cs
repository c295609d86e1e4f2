/*
 * Caches one value per key, made by a creator function; reads use the dictionary without locking,
 * while inserts after the first build a copy under a lock, add the key and swap the copy in.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal class ThreadSafeStore<TKey, TValue>
  {
    private Dictionary<TKey, TValue> _store;
    private readonly Func<TKey, TValue> _creator;
    private readonly object _lock = new object();

    public ThreadSafeStore(Func<TKey, TValue> creator)
    {
      if (creator == null)
      {
        throw new ArgumentNullException("creator");
      }
      _creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (_store == null)
      {
        return AddValue(key);
      }
      TValue value;
      if (!_store.TryGetValue(key, out value))
      {
        return AddValue(key);
      }
      return value;
    }

    private TValue AddValue(TKey key)
    {
      // The creator runs outside the lock, so two threads may both create a value for one key;
      // inside the lock the value stored first wins and is returned.
      TValue item = _creator(key);
      lock (_lock)
      {
        if (_store == null)
        {
          _store = new Dictionary<TKey, TValue>();
          _store[key] = item;
          return item;
        }
        TValue previousValue;
        if (_store.TryGetValue(key, out previousValue))
        {
          return previousValue;
        }
        Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(_store);
        dictionary[key] = item;
        _store = dictionary;
        return item;
      }
    }
  }
}
