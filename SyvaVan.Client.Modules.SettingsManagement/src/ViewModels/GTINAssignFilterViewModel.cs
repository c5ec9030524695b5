/*
 * Holds the filter criteria for GTIN assignment searches and is shown as a popup. The management
 * view opens it and passes its own Filter object to it. Each property reads and writes a field of
 * that Filter DTO and raises a change notification only when the value actually differs. The
 * default filter is limited to the user's default site location.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Admin;

    [Export(typeof(IGTINAssignFilterViewModel))]
    public class GTINAssignFilterViewModel : EditFilterSearchViewModel<GTINAssignFilterDTO>, IGTINAssignFilterViewModel
    {
        #region Constructor(s)

        /// <summary>
        /// MEF Constructor for <see cref="GTINAssignFilterViewModel"/>
        /// </summary>
        [ImportingConstructor]
        public GTINAssignFilterViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get
            {
                return "GTIN Assign Filter";
            }
        }

        /// <summary>
        /// Gets or sets the include inactive.
        /// </summary>
        /// <value>The include inactive.</value>
        public bool IncludeInactive
        {
            get
            {
                // Whether inactive assignments are included in the results.
                return this.Filter.IncludeInactive;
            }
            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }


        /// <summary>
        /// Text to match against pack speciality names; stored on the shared Filter.
        /// </summary>
        public string PackSpeciality
        {
            get
            {
                return this.Filter.PackSpeciality;
            }
            set
            {
                if (this.Filter.PackSpeciality != value)
                {
                    this.Filter.PackSpeciality = value;
                    this.RaisePropertyChanged(() => this.PackSpeciality);
                }
            }
        }

        
        /// <summary>
        /// Code text to filter by; stored on the shared Filter.
        /// </summary>
        public string GTINCode
        {
            get
            {
                return this.Filter.GTINCode;
            }
            set
            {
                if (this.Filter.GTINCode != value)
                {
                    this.Filter.GTINCode = value;
                    this.RaisePropertyChanged(() => this.GTINCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum record per page.
        /// </summary>
        /// <value>The maximum records per page.</value>
        public int MaximumRecordsPerPage
        {
            // Exposed to the view under this name but stored as the filter's PageSize.
            get
            {
                return this.Filter.PageSize;
            }
            set
            {
                if (this.Filter.PageSize != value)
                {
                    this.Filter.PageSize = value;
                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }

        #endregion

        #region EditFilterSearchViewModel<GTINAssignFilterDTO> Overrides

        /// <summary>
        /// Called to create the default filter.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void CreateDefaultFilter(Action<GTINAssignFilterDTO> callback)
        {
            // The base builds the filter; the site location is set before callback so the caller
            // never sees a filter without it.
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        #endregion
    }
}
