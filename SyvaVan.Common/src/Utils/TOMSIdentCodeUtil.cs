/*
 * Builds and parses fixed-layout identification codes. GenerateTOMSIdentificationCode joins a site
 * prefix, a fixed marker, the expiry date, the pack unique code, a lot number and an optional
 * GIAI. SplitTOMSCode reads the same layout back by fixed offsets, then locates the unique code
 * from its digits. Only a code that passes the length and marker checks gets its parts filled in
 * and IsValid set.
 */
using System;
using System.Text.RegularExpressions;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Utils
{
    public class TOMSIdentCodeUtil
    {
        public static string GenerateTOMSIdentificationCode(DateTime? packExpiryDate,
            string packUniqueCode, int lot, string GIAI, string siteGIAICode)
        {
            string giaiString = siteGIAICode;
            // The site part is always 7 characters: longer codes are cut and shorter ones are
            // left-padded with zeros, so "123" becomes "0000123".
            if (siteGIAICode.Length > 7)
                giaiString = siteGIAICode.Substring(0,7);
            else 
                giaiString = siteGIAICode.PadLeft(7, '0');

            // Pads to five digits, so 17 becomes "00017"; values above 99999 give more digits and
            // shift everything after them.
            string lotString = lot.ToString("00000");

            //010 <company prefix & sitecode> 00000017 <expire Date YYMMDD> 10 <DTS pack unique code> <5 digit zero padded lot nbr> 240 <instrument asset identification number>

            string output = $"{"010" + giaiString}{"00000017"}{(packExpiryDate.HasValue ? packExpiryDate.Value.ToString("yyMMdd") : "000000")}{"10"}{packUniqueCode}{lotString}{"240"}{(!string.IsNullOrEmpty(GIAI)? GIAI:"")}";
            return output;
        }

        public static TOMSCodeDTO SplitTOMSCode(string code)
        {
            var ret = new TOMSCodeDTO
            {
                TOMSCode = code
            };
            // Codes shorter than 40 characters, or with wrong markers below, come back with only
            // TOMSCode set.
            if(code.Length < 40)
            {
                return ret;
            }
            if (code.Substring(0,3) != "010"
                || code.Substring(10, 8) != "00000017"
                || code.Substring(24, 2) != "10")
            {
                return ret;
            }
            // Fixed layout: "010" at 0, the 7-character site at 3, "00000017" at 10, the yyMMdd
            // expiry at 18 and "10" at 24, with the variable tail from 26.
            ret.SiteCode = code.Substring(3, 7);
            ret.ExpiryDate = code.Substring(18, 6);
            var packUniqueCodeLotGiai = code.Substring(26);

            Match packUniqueNumber = Regex.Match(packUniqueCodeLotGiai, @"\d+", RegexOptions.Compiled);
            // The unique code is taken to end 7 characters after the start of its first digit run.
            // In "PK000123400017240X9" that run starts at index 2, so the code is "PK0001234".
            int offset = 7 + packUniqueNumber.Index;
            // A "_SIN" suffix right after those digits stays part of the unique code.
            if (packUniqueCodeLotGiai.Substring(offset, 4) == "_SIN")
            {
                offset += 4;
            }
            ret.UniqueCode = packUniqueCodeLotGiai.Substring(0, offset);
            ret.LotNumber = packUniqueCodeLotGiai.Substring(offset, 5);
            // After the 5-character lot, the next three characters are skipped without being
            // checked. Whatever follows them is the GIAI, so "240X9" gives "X9".
            packUniqueCodeLotGiai = packUniqueCodeLotGiai.Substring(offset + 5);
            if (packUniqueCodeLotGiai.Length > 3)
            {
                ret.GIAICode = packUniqueCodeLotGiai.Substring(3);
            }
            ret.IsValid = true;
            return ret;
        }
    }
}
