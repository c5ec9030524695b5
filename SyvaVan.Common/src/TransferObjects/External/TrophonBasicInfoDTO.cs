/*
 * Maps a device's basic-info JSON reply: tier level, cycle counter, build standard, software
 * version and serial number, each bound by JsonProperty to a camel-case key. Success and
 * ErrorMessage come from TrophonRequestDTO.
 */
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonBasicInfoDTO : TrophonRequestDTO
    {
        [JsonProperty("tierLevel")] public int TierLevel { get; set; }
        [JsonProperty("cycleCounter")] public int CycleCounter { get; set; }
        [JsonProperty("deviceBuildStandard")] public string DeviceBuildStandard { get; set; }
        [JsonProperty("deviceSoftwareVersion")] public string DeviceSoftwareVersion { get; set; }
        [JsonProperty("deviceSerialNumber")] public string DeviceSerialNumber { get; set; }
    }
}
