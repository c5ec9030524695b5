/*
 * Maps a probe record from the device JSON: a numeric tag id, a text id, a name and an instrument
 * type.
 */
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonProbeDTO
    {
        [JsonProperty("probeTagUniqueId")] public int TagUniqueId { get; set; }
        [JsonProperty("probeId")] public string Id { get; set; }
        [JsonProperty("probeName")] public string Name { get; set; }
        [JsonProperty("instrumentType")] public string InstrumentType { get; set; }
    }
}
