/*
 * Maps the chemical indicator part of a cycle JSON reply and keeps the expiry date as text.
 */
using System;
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonChemicalIndicatorDTO
    {
        [JsonProperty("chemicalIndicatorId")]
        public int Id { get; set; }
        [JsonProperty("chemicalIndicatorBatch")]
        public string Batch { get; set; }
        [JsonProperty("chemicalIndicatorExpiryDate")]
        public string ExpiryDateString { get; set; }
        /// <summary>
        /// Parsed on every read and needs exactly year-month-day. Null text throws
        /// ArgumentNullException, and any other layout throws FormatException.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                return DateTime.ParseExact(ExpiryDateString, "yyyy-MM-dd", null);
            }
        }
    }
}
