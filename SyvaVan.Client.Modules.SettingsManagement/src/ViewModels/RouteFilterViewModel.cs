/*
 * Filter panel for the route list. IncludeInactive and MaximumRecordsPerPage write through to the
 * Filter's IncludeInactive and PageSize, raising change notifications only when a value differs.
 * The default filter built by the base class is narrowed to the user's default site location and
 * then cloned into OriginalFilter, so OriginalFilter holds that site-scoped default rather than
 * the base one.
 */
using FluentValidation;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Transport;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported for MEF under IRouteFilterViewModel; it has no imported dependencies.
    /// </summary>
    [Export(typeof(IRouteFilterViewModel))]
    public class RouteFilterViewModel : EditFilterSearchViewModel<RouteFilterDTO>, IRouteFilterViewModel
    {
        #region Constructor
        [ImportingConstructor]
        public RouteFilterViewModel()
        {
        }
        #endregion

        #region IComponentViewModel Members
        /// <summary>
        /// Fixed caption, never raised as changed.
        /// </summary>
        public string Title { get { return "Route Filter"; } }
        #endregion

        #region Bindings
        public bool IncludeInactive
        {
            get { return this.Filter.IncludeInactive; }
            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }
        /// <summary>
        /// Exposes the filter's PageSize under another name; values are stored without any range
        /// check.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return this.Filter.PageSize; }
            set
            {
                if (this.Filter.PageSize != value)
                {
                    this.Filter.PageSize = value;
                    this.RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

 
        #endregion

        #region Overrides
      
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Filter is read right after the base call returns, so the base class must have assigned
        /// it synchronously.
        /// </summary>
        protected override void CreateDefaultFilter(Action<RouteFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            this.Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // The clone is taken after the site is set, so OriginalFilter includes it, and as a
            // separate instance it is kept apart from later edits to Filter.
            this.OriginalFilter = (RouteFilterDTO)this.Filter.Clone();
        }
        #endregion
    }
}
