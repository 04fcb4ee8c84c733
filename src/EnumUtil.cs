/*
 * Lists every declared value of enum type T, typed as T rather than object.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;

public static class EnumUtil
{
    public static IEnumerable<T> GetValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }
}
