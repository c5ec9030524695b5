/*
 * View model for the scan value modifier search filter, exposing the filter's inactive-record flag
 * and page size as bindable properties that write straight into Filter. A new default filter is
 * pinned to the user's default site and then snapshotted into OriginalFilter.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IScanValueModifierFilterViewModel))]
    public class ScanValueModifierFilterViewModel : EditFilterSearchViewModel<ScanValueModifierFilterDTO>, IScanValueModifierFilterViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public ScanValueModifierFilterViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed text; having no setter, it never raises a change notification.
        /// </summary>
        public string Title
        {
            get { return "Scan Value Modifier Filter"; }
        }

        public bool IncludeInactive
        {
            get
            {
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
        /// Bound under this name but backed by the filter's PageSize.
        /// </summary>
        public int MaximumRecordsPerPage
        {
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

        #region Functions

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultFilter(Action<ScanValueModifierFilterDTO> callback)
        {
            // Filter is read right after this call, so it must already be assigned when the base
            // call returns.
            base.CreateDefaultFilter(callback);

            this.Filter.SiteLocationId = (this.AuthorizationService.DefaultSiteLocationId);
            // The clone is taken after the site is set, so the snapshot already includes it and
            // matches the current filter.
            this.OriginalFilter = (ScanValueModifierFilterDTO)this.Filter.Clone();
        }

        #endregion


    }
}
