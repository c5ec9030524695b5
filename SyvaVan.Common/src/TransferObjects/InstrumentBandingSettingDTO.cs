/*
 * Banding setting shapes: an abstract base holding the From bound, a full form tied to a site
 * location, a header form adding a description and an upper bound, and a filter keyed by site
 * location.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public abstract class InstrumentBandingSettingDTO : VersionedObject
    {
        public int From { get; set; }

        protected InstrumentBandingSettingDTO() : base()
        {
        }
    }

    public sealed class InstrumentBandingSettingFilterDTO : FilterTransferObject
    {
        public Guid SiteLocationId { get; set; }
    }

    public sealed class InstrumentBandingSettingFullDTO : InstrumentBandingSettingDTO
    {
        public Guid SiteLocationId { get; set; }
    }

    public sealed class InstrumentBandingSettingHeaderDTO : InstrumentBandingSettingDTO
    {
        public string BandDescription{ get; set; }
        public int? To { get; set; }
    }
}
