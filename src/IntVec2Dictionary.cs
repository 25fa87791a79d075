/*
 * Stores one item per integer grid coordinate in a dictionary keyed by IntVector2.Hash of x and y.
 * The coordinate itself is not kept, so coordinates that hash alike share one slot. The IntVector2
 * overloads forward to the x/y overloads.
 */
using System.Collections.Generic;
using Common.Math;

public class IntVec2Dictionary<T>
{
    private Dictionary<int, T> map = new Dictionary<int, T>();

    public void Clear()
    {
        map.Clear();
    }

    public void Add(IntVector2 location, T item)
    {
        Add(location.x, location.y, item);
    }
    public void Add(int x, int y, T item)
    {
        // Uses indexer assignment, so adding at an occupied coordinate replaces the old item
        // instead of throwing.
        map[IntVector2.Hash(x, y)] = item;
    }

    public void Remove(int x, int y)
    {
        map.Remove(IntVector2.Hash(x, y));
    }
    public void Remove(IntVector2 location)
    {
        Remove(location.x, location.y);
    }

    public T Get(IntVector2 location)
    {
        return Get(location.x, location.y);
    }
    public T Get(int x, int y)
    {
        // The dictionary indexer throws KeyNotFoundException when nothing is stored at the
        // coordinate; TryGet returns false instead.
        return map[IntVector2.Hash(x, y)];
    }

    public bool Contains(IntVector2 location)
    {
        return map.ContainsKey(location.GetHashCode());
    }
    public bool TryGet(IntVector2 location, out T value)
    {
        return TryGet(location.x, location.y, out value);
    }
    public bool TryGet(int x, int y, out T value)
    {
        return map.TryGetValue(IntVector2.Hash(x, y), out value);
    }

    public void TraverseItems(System.Action<T> visitor)
    {
        foreach (var pair in map)
        {
            visitor(pair.Value);
        }
    }

    public IEnumerable<T> Items
    {
        get
        {
            return map.Values;
        }
    }

    public int Count
    {
        get
        {
            return map.Count;
        }
    }
}
