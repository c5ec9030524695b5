/*
 * A filter editor that exposes three PackItemHeaderFilterDTO fields for binding: whether to
 * include inactive records, a description, and the page size. Every setter writes straight to
 * Filter and raises PropertyChanged only when the value actually differs. The editor works on the
 * Filter supplied by its EditFilterSearchViewModel base, and the title is fixed.
 */
using System.ComponentModel.Composition;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof (IPackItemHeaderManagementFilterViewModel))]
    public class PackItemHeaderManagementFilterViewModel
        : EditFilterSearchViewModel<PackItemHeaderFilterDTO>, IPackItemHeaderManagementFilterViewModel
    {
        [ImportingConstructor]
        public PackItemHeaderManagementFilterViewModel()
        {
        }

        public string Title
        {
            get { return "Active Filter"; }
        }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// This property is bound under a different name from the field it sets: it reads and
        /// writes Filter.PageSize.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }

        }
    }
}
