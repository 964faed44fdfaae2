/*
 * Two-level lookup: each first key maps to an inner dictionary of second key to value, read as
 * d[k1][k2].
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            // Reading a missing key adds an empty inner map, so chained writes like d[k1][k2] = v
            // work without setup.
            if (!this.ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> value;
            TryGetValue(key, out value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> ret;
        TryGetValue(key1, out ret);

        if (ret == null) return false;

        return ret.ContainsKey(key2);
    }

}
