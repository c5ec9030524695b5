/*
 * Lets a user edit a vehicle search filter, exposed as a MEF export of IVehiclesFilterViewModel.
 * Each bound property reads and writes a field of the inherited Filter (a VehicleFilterDTO) and
 * raises a change notification only when the value really changes, so re-setting the same value is
 * a no-op. Turning off IncludeAllLoanVehicles also puts the filter's site back to the user's
 * default site location.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IVehiclesFilterViewModel))]
    public class ConsultantPreferencesFilterViewModel : EditFilterSearchViewModel<VehicleFilterDTO>, IVehiclesFilterViewModel
    {
        [ImportingConstructor]
        public ConsultantPreferencesFilterViewModel(IDispatcherService dataService,
            ILookupsDataService lookupsDataService)
        {
        }
        /// <summary>
        /// A fixed caption; it does not depend on the filter's contents.
        /// </summary>
        public string Title
        {
            get { return "Vehicles Filter"; }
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

        public bool IncludeAllLoanVehicles
        {
            get { return Filter.IncludeAllLoanVehicles; }
            set
            {
                if (Filter.IncludeAllLoanVehicles != value)
                {
                    Filter.IncludeAllLoanVehicles = value;
                    RaisePropertyChanged(() => IncludeAllLoanVehicles);

                    // Only the switch to false touches the site. Turning loan vehicles back on
                    // leaves SiteLocationId as it was, so the filter is not widened again from
                    // here.
                    if (!Filter.IncludeAllLoanVehicles)
                    {
                        Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                    }
                }
            }
        }

        public string Make
        {
            get { return Filter.Make; }
            set
            {
                if (Filter.Make != value)
                {
                    Filter.Make = value;
                    RaisePropertyChanged(() => Make);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }
    }
}
