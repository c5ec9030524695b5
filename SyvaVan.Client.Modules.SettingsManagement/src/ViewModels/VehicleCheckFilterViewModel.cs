/*
 * Holds the filter settings for the vehicle check setting list, with IncludeInactive reading and
 * writing straight through to the Filter DTO and raising change notifications. During view setup
 * the filter is scoped to the current user's default site location.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;

using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IVehicleCheckFilterViewModel))]
    public class VehicleCheckFilterViewModel : EditFilterSearchViewModel<VehicleCheckSettingFilterDTO>,
        IVehicleCheckFilterViewModel
    {

        #region Properties

        /// <summary>
        /// The title is fixed text and has no setter, so it never raises a change notification.
        /// </summary>
        public String Title
        {
            get
            {
                return "Vehicle Check Setting Filter";
            }
        }

        public Boolean IncludeInactive
        {
            get
            {
                return Filter.IncludeInactive;
            }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        #endregion

        [ImportingConstructor]
        public VehicleCheckFilterViewModel()
        {

        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // This runs after base.InitViewData, so it overwrites whatever site location the
            // filter holds at that point.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
        }
    }
}
