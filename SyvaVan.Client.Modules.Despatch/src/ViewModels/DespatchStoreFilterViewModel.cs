using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// View model for the filter of despatch store locations
    /// </summary>
    [Export(typeof(IDespatchStoreFilterViewModel))]
    public class DespatchStoreFilterViewModel : EditFilterSearchViewModel<DespatchStoreLocationFilterDTO>,
                                                IDespatchStoreFilterViewModel
    {
        #region View model properties

        /// <summary>
        /// Gets or sets whether to include inactive despatch store locations
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // A notification is raised only on a real change, so toggling the check box to its
                // current value does not mark the filter as altered.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the despatch store location to include in the filter
        /// </summary>
        public string Name
        {
            // The view calls this Name, but it reads and writes the filter's Description field,
            // which is the field the search matches on.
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

        /// <summary>
        /// Gets or sets the maximum number of records returned per page
        /// </summary>
        public int MaximumRecordsPerPage
        {
            // The page size lives on the shared filter, so any change here also alters how many
            // rows the management screen's next search returns.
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

        /// <summary>
        /// Gets the title of the view
        /// </summary>
        public string Title
        {
            get { return "Store Location Filter"; }
        }

        #endregion

        #region INavigationAware members

        /// <summary>
        /// Called when navigation to this view model occurs
        /// </summary>
        /// <param name="navigationContext">Contextual informaiton</param>
        /// <param name="callback">Function to call when complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Create the default filter
        /// </summary>
        /// <param name="callback">Callback method when the filter has been created</param>
        protected override void CreateDefaultFilter(Action<DespatchStoreLocationFilterDTO> callback)
        {
            // The base filter is passed straight through and no fields are preset, so the defaults
            // are whatever the base class supplies.
            base.CreateDefaultFilter(filter => callback(filter));
        }

        #endregion
    }
}
