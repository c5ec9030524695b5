/*
 * Combinable password character classes as powers of two, so LowercaseCharacters with Numbers is
 * 5.
 */
using System;

namespace SyvaVan.Common.Enums
{
    [Flags]
    public enum PasswordClassTypeEnum
    {
        None = 0,
        LowercaseCharacters = 1,
        UppercaseCharacters = 2,
        Numbers = 4,
        SpecialCharacters = 8
    }
}
