/*
 * Data for the clone dialog: a header, source and destination type lists, and the selected ids,
 * which stay null until chosen; the dialog's close check requires both.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    public class CloneTransferPointInstrumentChargeParams
    {
        public string Header { get; set; }
        public List<LookupHeaderDTO> SourceTypes { get; set; }
        public List<LookupHeaderDTO> DestinationTypes { get; set; }
        public Guid? SelectedSourceTypeId { get; set; }
        public Guid? SelectedDestinationTypeId { get; set; }
    }
}
