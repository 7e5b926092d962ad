using System;
using System.Collections.Generic;

/// <summary>
/// A pool of plain objects: Object hands out a free one (made by the factory, or with new, when
/// none is free), ReturnObject keeps it for reuse, up to the maximum.
/// </summary>
public class ObjectPool<T> where T : class, new()
{
    private readonly Stack<T> _free = new Stack<T>();
    private readonly Func<T> _factory;
    private readonly int _maxFree;

    public ObjectPool(Func<T> factory, int maxFree)
    {
        _factory = factory;
        _maxFree = maxFree;
    }

    public int _pFreeCount => _free.Count;

    public T Object => _free.Count > 0 ? _free.Pop() : (_factory != null ? _factory() : new T());

    public void ReturnObject(T obj)
    {
        if (obj == null || _free.Contains(obj) || _free.Count >= _maxFree)
            return;
        _free.Push(obj);
    }
}
