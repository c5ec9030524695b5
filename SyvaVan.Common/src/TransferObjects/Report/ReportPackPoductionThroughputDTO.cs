using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Pack Poduction Throughput" report.
    /// </summary>
    public sealed class ReportPackPoductionThroughputDTO : TransferObject
    {
        /// <summary>
        /// Hour holds the hour as a number and HourText its display form.
        /// </summary>
        public Int32 Hour { get; set; }
        public String HourText { get; set; }
        public String LookupType { get; set; }
        public Int32 Count { get; set; }
        /// <summary>
        /// OtherCount is stored apart from Count for the same hour and lookup.
        /// </summary>
        public int OtherCount { get; set; }

        public ReportPackPoductionThroughputDTO() : base() { }
    }
}
