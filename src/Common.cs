/*
 * Returns the list element at index, or default(T) when index is negative or past the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class Common
{
    public static T IndexOrDefault<T>(List<T> list, int index)
    {
        if (index > list.Count - 1 || index < 0)
        {
            return default(T);
        }

        return list[index];
    }
}
