/*
 * View model for the store location filter. It exposes the filter's inactive flag, description and
 * page size as bindable properties, and each setter raises a change notification only when the
 * value actually differs. On navigation it records the incoming filter's TransferPointId. When a
 * default filter is built, it stamps that id onto the new filter, so a default does not lose the
 * transfer point. After requesting the default, it stores a clone of Filter as OriginalFilter.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferStoreFilterViewModel
    {
        string Title { get; }
    }

    [Export(typeof(ITransferStoreFilterViewModel))]
    public class TransferStoreFilterViewModel : EditFilterSearchViewModel<OffsiteStoreLocationFilterDTO>, ITransferStoreFilterViewModel
    {
        /// <summary>
        /// Holds the transfer point captured on navigation. It stays Guid.Empty until
        /// OnNavigatedToView runs.
        /// </summary>
        private Guid _transferPointId;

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

        /// <summary>
        /// Name is bound to the filter's Description field, not to a separate name field.
        /// </summary>
        public string Name
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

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

        public string Title
        {
            get { return "Store Location Filter"; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Read after the base navigation handling, from whatever Filter holds at that point.
            _transferPointId = Filter.TransferPointId;
        }

        protected override void CreateDefaultFilter(Action<OffsiteStoreLocationFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter =>
            {
                // Overrides whatever transfer point the base default carried with the one captured
                // on navigation.
                filter.TransferPointId = _transferPointId;
                callback(filter);
            }));
            // Clones Filter as it stands when this line runs. If the base completes its callback
            // later, this snapshot is taken before the new default is applied.
            OriginalFilter = (OffsiteStoreLocationFilterDTO)Filter.Clone();
        }
    }
}
