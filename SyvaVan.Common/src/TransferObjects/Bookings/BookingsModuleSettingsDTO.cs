/*
 * Bundles the bookings module settings into one object: site settings, procedure lead time entries
 * and tray set processing bands.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class BookingsModuleSettingsDTO : TransferObject
    {
        public SiteSettingsUpdateDTO SiteSettings { get; set; }

        public IList<ProcedureLeadTimeDTO> ProcedureLeadTimes { get; set; }

        public IList<TraySetProcessingBandHeaderDTO> TraySetProcessingBands { get; set; }
    }
}
