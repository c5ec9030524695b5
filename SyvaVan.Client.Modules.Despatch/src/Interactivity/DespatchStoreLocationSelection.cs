using System.Collections.Generic;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    /// <summary>
    /// Used by Prism in order to display childwindow action.
    /// </summary>
    /// <remarks>
    /// Any additional properties required by the childwindow should be added here.
    /// </remarks>
    public sealed class DespatchStoreLocationSelection
    {
        public ForeignKeyItem SelectedStoreLocation
        {
            get;
            set;
        }

        public IEnumerable<ForeignKeyItem> DespatchStoreLocations { get; set; }

        public string ScannedCode { get; set; }
    }
}
