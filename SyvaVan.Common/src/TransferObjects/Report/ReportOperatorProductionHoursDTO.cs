/*
 * Carries one band of the production hours report: its From and optional To values, counts and
 * times as numbers, and a ready-made display string beside most of them.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportOperatorProductionHoursDTO : TransferObject
    {
        public string BandDescription { get; set; }
        public int From { get; set; }
        public int? To { get; set; }
        public int Period { get; set; }
        public string PeriodDisplay { get; set; }
        public int TotalProcessed { get; set; }
        /// <summary>
        /// AverageTime alone is a double; the other times are ints.
        /// </summary>
        public double AverageTime { get; set; }
        public string AverageTimeDisplay { get; set; }
        public int TotalTime { get; set; }
        public string TotalTimeDisplay { get; set; }
        public int TargetTime { get; set; }
        public string TargetTimeDisplay { get; set; }
        public string TimeDiffDisplay { get; set; }
        public int TimeDiff { get; set; }
    }
}
