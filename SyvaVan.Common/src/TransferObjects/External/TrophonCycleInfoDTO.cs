/*
 * Maps a device's cycle JSON reply: cycle number and dates, probe-clean and pass flags, error
 * code, indicator and parameter results, and nested probe, chemical indicator, disinfectant and
 * two operator records. The date strings are kept as received and parsed only when CycleDate or
 * CycleCompletionDate is read.
 */
using System;
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonCycleInfoDTO : TrophonRequestDTO
    {
        [JsonProperty("cycleNumber")] public int CycleNumber { get; set; }
        [JsonProperty("cycleDate")] public string CycleDateString { get; set; }
        [JsonProperty("probeCleanFlag")] public bool ProbeCleanFlag { get; set; }
        /// <summary>
        /// Bound to cycleResult, while CyclePassed is bound to finalCycleResult. These are two
        /// separate JSON fields and can differ.
        /// </summary>
        [JsonProperty("cycleResult")] public bool MachinePassed { get; set; }
        [JsonProperty("cycleCompletionDate")] public string CycleCompletionDateString { get; set; }
        [JsonProperty("cycleErrorCode")] public string CycleErrorCode { get; set; }
        [JsonProperty("chemicalIndicatorResult")] public string ChemicalIndicatorResult { get; set; }
        [JsonProperty("criticalParametersResult")] public string CriticalParametersResult { get; set; }
        [JsonProperty("finalCycleResult")] public bool CyclePassed { get; set; }
        [JsonProperty("probe")] public TrophonProbeDTO Probe { get; set; }
        [JsonProperty("chemicalIndicator")] public TrophonChemicalIndicatorDTO ChemicalIndicator { get; set; }
        [JsonProperty("disinfectant")] public TrophonDisinfectantDTO Disinfectant { get; set; }
        [JsonProperty("operatorProbeClean")] public TrophonOperatorDTO OperatorProbe { get; set; }
        [JsonProperty("operatorCycle")] public TrophonOperatorDTO OperatorCycle { get; set; }

        /// <summary>
        /// Exact parsing: the text must follow the fixed pattern, including the literal [Universal]
        /// suffix, or FormatException is thrown. Null text throws ArgumentNullException.
        /// </summary>
        public DateTimeOffset CycleCompletionDate
        {
            get
            {
                return DateTimeOffset.ParseExact(CycleCompletionDateString, "yyyy-MM-ddTHH:mm:ssZ'[Universal]'", null);
            }
        }
        public DateTimeOffset CycleDate
        {
            get
            {
                return DateTimeOffset.ParseExact(CycleDateString, "yyyy-MM-ddTHH:mm:ssZ'[Universal]'", null);
            }
        }
    }
}
