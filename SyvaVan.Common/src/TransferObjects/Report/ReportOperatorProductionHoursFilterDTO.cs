/*
 * Gathers the criteria for the production hours report and defines the settings for its hour
 * bands. The filter mixes date and time bounds, text matches, duration and instrument-count
 * conditions with numeric comparison modes, and lists of statuses, sites, item types, despatch
 * locations and specialities. The settings types share From, Hours and Minutes from an abstract
 * base; one variant adds a site location, another adds the band's description, optional To and a
 * total period string.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportOperatorProductionHoursFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public int? DurationHours { get; set; }
        public int? DurationMins { get; set; }
        /// <summary>
        /// Duration, DurationHours and DurationMins are independent nullable ints; nothing here
        /// derives one from the others.
        /// </summary>
        public int? Duration { get; set; }
        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }
        public int? InstrumentsFrom { get; set; }
        public int? InstrumentsTo { get; set; }
        public ReportNumericFilterTypeEnum InstrumentFilterType { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> DespatchLocationIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }

        /// <summary>
        /// RequestingSiteId is a non-nullable Guid, unlike the list filters, so it can never be
        /// null.
        /// </summary>
        public Guid RequestingSiteId { get; set; }
    }


    public abstract class ProductionHoursSettingDTO : VersionedObject
    {
        public int From { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
    }

    public sealed class ProductionHoursSettingFullDTO : ProductionHoursSettingDTO
    {
        public Guid SiteLocationId { get; set; }
    }

    public sealed class ProductionHoursSettingHeaderDTO : ProductionHoursSettingDTO
    {
        public string BandDescription { get; set; }
        public int? To { get; set; }
        public string TotalPeriodInHoursAndMinutes { get; set; }
    }

    /// <summary>
    /// Narrows a lookup of hour-band settings to one site location.
    /// </summary>
    public sealed class ProductionHoursSettingFilterDTO : FilterTransferObject
    {
        public Guid SiteLocationId { get; set; }
    }
}
