/*
 * Exposes the pack item group search filter to the view. Each property reads from and writes to
 * the Filter object owned by the EditFilterSearchViewModel base. A setter raises change
 * notification only when the value really changes. MaximumRecordsPerPage is the view's name for
 * the filter's PageSize.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IPackItemGroupFilterViewModel))]
    public class PackItemGroupFilterViewModel : EditFilterSearchViewModel<PackItemGroupFilterDTO>, IPackItemGroupFilterViewModel
    {
        [ImportingConstructor]
        public PackItemGroupFilterViewModel()
        {
        }

        public string Title
        {
            // Fixed heading text; no notification is needed because it never changes.
            get { return "Item Grouping Filter"; }
        }

        public bool IncludeInactive
        {
            get => Filter.IncludeInactive;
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
            get => Filter.Description;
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
        /// Nullable, so the reference-number criterion can be cleared. The != check handles null:
        /// null against 5 counts as a change, and null against null does not.
        /// </summary>
        public int? ReferenceNumber
        {
            get => Filter.ReferenceNumber;
            set
            {
                if (Filter.ReferenceNumber != value)
                {
                    Filter.ReferenceNumber = value;
                    RaisePropertyChanged(() => ReferenceNumber);
                }
            }
        }

        public bool OrderByDescription
        {
            get => Filter.OrderByDescription;
            set
            {
                if (Filter.OrderByDescription != value)
                {
                    Filter.OrderByDescription = value;
                    RaisePropertyChanged(() => OrderByDescription);
                }
            }
        }

        /// <summary>
        /// Page size is exposed under a different name. Writing 50 here sets Filter.PageSize to 50.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get => Filter.PageSize;
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }
    }
}
