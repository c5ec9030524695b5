/*
 * Maps an operator record from the device JSON: a numeric tag id, a text operator id, a name and a
 * numeric role.
 */
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonOperatorDTO
    {
        [JsonProperty("operatorUniqueTagId")] public int OperatorUniqueTagId { get; set; }
        [JsonProperty("operatorId")] public string OperatorId { get; set; }
        [JsonProperty("operatorName")] public string OperatorName { get; set; }
        [JsonProperty("operatorRole")] public int OperatorRole { get; set; }
    }
}
