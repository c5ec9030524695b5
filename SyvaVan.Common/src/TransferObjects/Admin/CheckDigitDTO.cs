/*
 * Holds a value with and without its check digit, the digit itself, whether the digit validated,
 * and a free-text information message.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin
{
    public class CheckDigitDTO : TransferObject
    {
        public string ValueWithoutCheckDigit { get; set; }

        public string CheckDigit { get; set; }

        public string ValueIncludingCheckDigit { get; set; }

        public bool IsCheckDigitValid { get; set; }

        public string Information { get; set; }
    }
}
