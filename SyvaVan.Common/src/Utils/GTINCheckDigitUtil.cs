/*
 * Computes the GTIN check digit for a numeric code. GetCheckDigit validates the input, then calls
 * GenerateGTINCheckDigit and packs the digit and full code into a result object. The result always
 * echoes the input, and on failure it carries an explanatory message with IsCheckDigitValid false.
 */
using System;
using System.Linq;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Utils
{
    public class GTINCheckDigitUtil
    {
        public static CheckDigitDTO GetCheckDigit(string baseCode)
        {
            var returnCode = new CheckDigitDTO
            {
                ValueWithoutCheckDigit = baseCode
            };
            if(string.IsNullOrWhiteSpace(baseCode))
            {
                returnCode.IsCheckDigitValid = false;
                returnCode.Information = "Code not passed";
                return returnCode;
            }
            // The digit test runs before generation, so GenerateGTINCheckDigit only sees numeric
            // characters from this path.
            if(!baseCode.All(char.IsNumber))
            {
                returnCode.IsCheckDigitValid = false;
                returnCode.Information = "Not a number";
                return returnCode;
            }
            var checkDigit = GenerateGTINCheckDigit(baseCode);
            returnCode.CheckDigit = checkDigit.ToString();
            returnCode.ValueIncludingCheckDigit = baseCode + returnCode.CheckDigit;
            returnCode.IsCheckDigitValid = true;
            return returnCode;
        }
        public static int GenerateGTINCheckDigit(string gtin)
        {
            // Reversing the code puts the rightmost digit at index 0, which gets weight 3; weights
            // then alternate 1 and 3 leftward.
            char[] gtinchar = gtin.Reverse().ToArray();
            var sum = 0;
            for (var n = 0; n < gtinchar.Length; n++)
            {
                var gtinValueInt = (int)Char.GetNumericValue(gtinchar[n]);
                sum += n % 2 == 0 ? (gtinValueInt * 3) : gtinValueInt;
            }
            // For "123", reversed 3, 2, 1 gives 9 + 2 + 3 = 14, so the digit is 6. The outer
            // modulo turns a sum that is already a multiple of 10 into 0 instead of 10.
            return (10 - sum % 10) % 10;
        }
    }
}
