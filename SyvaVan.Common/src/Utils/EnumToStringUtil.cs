using System;
using System.Linq;

namespace SyvaVan.Common.Utils
{
    /// <summary>
    /// Turns an enum member name into words by splitting at capital letters.
    /// </summary>
    public static class EnumToStringUtil
    {
        public static string ConvertToSpacedString(Enum value)
        {
            // A space goes before every uppercase letter and the leading one is trimmed:
            // "InProgress" gives "In Progress", and runs of capitals split letter by letter, so
            // "ABC" gives "A B C".
            return string.Concat(value.ToString().Select(x => Char.IsUpper(x) ? " " + x : x.ToString())).TrimStart(' ');
        }
    }
}
