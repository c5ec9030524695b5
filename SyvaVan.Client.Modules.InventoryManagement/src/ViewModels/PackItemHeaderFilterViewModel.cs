/*
 * Exposes a pack item header search filter for binding: Description and MaximumRecordsPerPage read
 * and write the Filter's Description and PageSize, and the window title is a fixed caption.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IPackItemHeaderFilterViewModel))]
    public class PackItemHeaderFilterViewModel : EditFilterSearchViewModel<PackItemHeaderFilterDTO>, IPackItemHeaderFilterViewModel
    {
        [ImportingConstructor]
        public PackItemHeaderFilterViewModel()
        {

        }

        public string Title
        {
            get { return "Pack Header Filter"; }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                // Change notification is raised only when the value differs, so rebinding the same
                // text does not trigger listeners.
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            // Same guarded write-through as Description, mapped onto the filter's PageSize.
            set { if (Filter.PageSize != value) { Filter.PageSize = value; RaisePropertyChanged(() => MaximumRecordsPerPage); } }
        }
    }
}
