/*
 * Maps the disinfectant part of a cycle JSON reply, keeping the expiry date as text and parsing it
 * when read.
 */
using System;
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonDisinfectantDTO
    {
        [JsonProperty("disinfectantId")]
        public int Id { get; set; }
        [JsonProperty("disinfectantBatch")]
        public string Batch { get; set; }
        [JsonProperty("disinfectantExpiryDate")]
        public string ExpiryDateString { get; set; }
        /// <summary>
        /// Needs exactly year-month-day. Null text or any other layout throws on read.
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
