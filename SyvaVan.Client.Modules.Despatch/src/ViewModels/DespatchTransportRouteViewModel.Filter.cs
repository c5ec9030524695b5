using System;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public sealed partial class DespatchTransportRouteViewModel
    {
        /// <summary>
        /// The route stop the required packs are filtered by; null while all stops are shown.
        /// </summary>
        public Guid? SelectedFilterId
        {
            get { return _selectedFilterTransferPointId; }
        }
    }
}
