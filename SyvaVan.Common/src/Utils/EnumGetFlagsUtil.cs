/*
 * Breaks a flags enum value into the defined members whose bits are all set in it, yielding them
 * lazily in declaration order.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Utils
{
    public static class EnumGetFlagsUtil
    {
        public static IEnumerable<T> GetFlags<T>(this T input)
        where T : Enum, IConvertible
        {
            foreach (T value in Enum.GetValues(input.GetType()))
            {
                // HasFlag is true for a member whose value is zero, so such a member is always
                // yielded.
                if (input.HasFlag(value))
                {
                    yield return value;
                }
            }
        }
    }
}
