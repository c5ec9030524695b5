using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// ViewModel for Active Vehicles
    /// </summary>
    [Export(typeof(IActiveVehiclesViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveVehiclesViewModel : SearchResultsViewModel<ActiveVehicleFilterDTO, ActiveVehicleDTO>, IActiveVehiclesViewModel
    {
        private readonly ObservableCollection<ActiveVehiclesPackViewModel> _packs;
        private readonly ObservableCollection<ActiveVehiclesTrolleyViewModel> _trolleys;
        private ObservableCollection<ActiveVehicleDTO> _returnResults;
        private ActiveVehiclesTrolleyViewModel _selectedRecord;

        /// <summary>
        /// Initializes a new instance of the ActiveVehiclesViewModel class.
        /// </summary>
        [ImportingConstructor]
        public ActiveVehiclesViewModel()
        {
            _packs = new ObservableCollection<ActiveVehiclesPackViewModel>();
            _trolleys = new ObservableCollection<ActiveVehiclesTrolleyViewModel>();
            _returnResults = new ObservableCollection<ActiveVehicleDTO>();
        }

        /// <summary>
        /// Gets the translated title of the ViewModel. Used as the View header.
        /// </summary>
        public override string Title
        {
            get { return "Active Vehicles"; }
        }

        /// <summary>
        /// Sets or gets selected trolley
        /// </summary>
        public ActiveVehiclesTrolleyViewModel SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                // Choosing a trolley swaps the packs grid to show only that trolley's packs. If
                // the selection is cleared, the overload falls back to clearing both the packs and
                // the trolleys.
                if (_selectedRecord != value)
                {
                    _selectedRecord = value;
                    RaisePropertyChanged(() => SelectedRecord);
                    _packs.Clear();
                    SetPacks(SelectedRecord);
                }
            }
        }

        /// <summary>
        /// Sets or gets Return Results
        /// </summary>
        public ObservableCollection<ActiveVehicleDTO> LoadedVehicles
        {
            get { return _returnResults; }
            set
            {
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => LoadedVehicles);
                }
            }
        }

        /// <summary>
        /// Gets the packs.
        /// </summary>
        public ObservableCollection<ActiveVehiclesPackViewModel> Packs
        {
            get { return _packs; }
        }

        /// <summary>
        /// Gets the Trolleys
        /// </summary>
        public ObservableCollection<ActiveVehiclesTrolleyViewModel> Trolleys
        {
            get {  return _trolleys; }
        }

        /// <summary>
        /// Sets the packs from the selected record.
        /// </summary>
        private void SetPacks()
        {
            // This only empties the packs and trolleys grids. The SelectedResult branch reads the
            // trolleys but adds nothing.
            _packs.Clear();
            _trolleys.Clear();

            if (SelectedResult != null)
            {
                var trolleys = SelectedResult.Trolleys;
            }
        }

        /// <summary>
        /// SELECTS THE VEHICLE
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            SelectVehicle();
        }

        /// <summary>
        /// Sets the Vehicles
        /// </summary>
        private void SetVehicles()
        {
            // All three lists are rebuilt from the latest Results, so vehicles from an earlier
            // search never linger.
            _returnResults.Clear();
            _trolleys.Clear();
            _packs.Clear();
            if (Results != null)
            {
                // Vehicles are listed by registration. The trolleys and packs of every vehicle are
                // added, so before a selection is made the grids show everything on all vehicles.
                foreach (ActiveVehicleDTO vehicle in Results.OrderBy(x => x.Registration))
                {
                    _returnResults.Add(vehicle);
                    SetTrolleys(vehicle);
                }
            }
            // When there are no vehicles, the user is notified. The message adds "for your
            // Transfer Point" only when the search was limited to a transfer point.
            if (_returnResults.Count == 0)
            {
                var msg = new StringBuilder("There are currently no active vehicles");
                if (Filter.TransferPointId.HasValue)
                {
                    msg.Append(" for your Transfer Point");
                }
                RaiseNotificationRequest("Active Vehicles", msg.ToString());
            }
            else
            {
                // This selects Results[0], the first vehicle in the server's order, not the first
                // one in the sorted list. The selection then narrows the trolleys and packs to
                // that vehicle.
                SelectedResult = Results[0];
            }
            // This is raised explicitly because the collection was changed in place and the
            // property reference itself did not change.
            RaisePropertyChanged(() => LoadedVehicles);
        }

        private void SelectVehicle()
        {
            if (SelectedResult != null)
            {
                // Selecting a vehicle replaces the combined lists with only that vehicle's
                // trolleys and all of their packs.
                _trolleys.Clear();
                _packs.Clear();
                SetTrolleys(SelectedResult);
            }
        }

        private void SetTrolleys(ActiveVehicleDTO vehicle)
        {
            // Each trolley's packs are added as its row is built, so the packs grid holds the
            // packs of every trolley listed.
            foreach (ActiveVehicleTrolleyDTO trolley in vehicle.Trolleys)
            {
                var trolleyViewModel = new ActiveVehiclesTrolleyViewModel(vehicle, trolley);
                _trolleys.Add(trolleyViewModel);
                SetPacks(trolleyViewModel);
            }
        }

        private void SelectPack()
        {
            if (SelectedRecord != null)
            {
                _packs.Clear();
                SetPacks(SelectedRecord);
            }
        }

        /// <summary>
        /// Sets Active Pack
        /// </summary>
        /// <param name="trolley"></param>
        private void SetPacks(ActiveVehiclesTrolleyViewModel trolley)
        {
            if (trolley != null)
            {

                // Pack rows hold the trolley DTO so they can show the trolley's name and
                // destination.
                foreach (var pack in trolley.Model.Packs)
                {
                    _packs.Add(new ActiveVehiclesPackViewModel(trolley.Model, pack));
                }
            }
            else
            {
                SetPacks();
            }
        }

        /// <summary>
        /// Dispatches the request to the client.
        /// </summary>
        /// <param name="callback">The method to call once the response is received from the client</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveVehicleDTO>> callback)
        {
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // Only the external-areas client is limited to the workstation's transfer point. Every
            // other module clears that limit, so a value from an earlier search doesn't carry
            // over.
            if (AuthorizationService.ActiveModule != null && AuthorizationService.ActiveModule == Common.Enums.ModuleEnum.ExternalAreasClient)
            {
                Filter.TransferPointId = AuthorizationService.WorkstationTransferPointId;
            }
            else
            {
                Filter.TransferPointId = null;
            }
            DataService.DispatchRequest<ActiveVehiclesRequest, ActiveVehiclesResponse>(new ActiveVehiclesRequest { EntityFilter = Filter }, response =>
            {
                callback(response);
                // The base callback fills Results first, and only then are the vehicle lists
                // rebuilt from it.
                SetVehicles();
            });
        }
    }

    /// <summary>
    /// Defines the ViewModel for ActiveVehiclesPack
    /// </summary>
    public class ActiveVehiclesPackViewModel : NotificationObject
    {
        private readonly ActiveVehicleTrolleyDTO _trolley;
        private readonly ActiveVehicleTrolleyPackDTO _pack;

        /// <summary>
        /// Initializes a new instance of the ActiveVehiclesPackViewModel class.
        /// </summary>
        /// <param name="trolley">The trolley</param>
        /// <param name="pack">The pack</param>
        public ActiveVehiclesPackViewModel(ActiveVehicleTrolleyDTO trolley, ActiveVehicleTrolleyPackDTO pack)
        {
            _trolley = trolley;
            _pack = pack;
        }

        /// <summary>
        /// Gets the model
        /// </summary>
        public ActiveVehicleTrolleyPackDTO Model
        {
            get { return _pack; }
        }

        /// <summary>
        /// Gets the barcode of the pack
        /// </summary>
        public string UniqueCode
        {
            get { return _pack.UniqueCode; }
        }

        /// <summary>
        /// Gets the usercode of the pack
        /// </summary>
        public string UserCode
        {
            get { return _pack.UserCode; }
        }


        /// <summary>
        /// Gets the GIAI of the pack
        /// </summary>
        public string GIAI
        {
            get { return _pack.GIAI; }
        }

        /// <summary>
        /// Gets the description of the pack
        /// </summary>
        public string Description
        {
            get { return _pack.Description; }
        }

        /// <summary>
        /// Gets the name of the trolley
        /// </summary>
        public string TrolleyName
        {
            get { return _trolley.Description; }
        }

        /// <summary>
        /// Gets the name of the Destination
        /// </summary>
        public string Destination
        {
            get { return _trolley.TransferPointName; }
        }

        /// <summary>
        /// Checks for equality for this and another ActiveVehiclesPackViewModel
        /// </summary>
        /// <param name="obj">The object to check for equality</param>
        /// <returns>True if the object is equal to this object</returns>
        public override bool Equals(object obj)
        {
            var activeAutoclavesPack = obj as ActiveVehiclesPackViewModel;
            // Equality compares only the pack DTOs, leaving out the trolley.
            return activeAutoclavesPack != null && _pack.Equals(activeAutoclavesPack.Model);
        }

        /// <summary>
        /// Gets the hashcode of the ActiveVehiclesPackViewModel
        /// </summary>
        /// <returns>The hashcode</returns>
        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }

    }

    /// <summary>
    /// A row for one trolley on a vehicle. Equality and the hash come from the trolley DTO alone.
    /// </summary>
    public class ActiveVehiclesTrolleyViewModel : NotificationObject
    {
        private readonly ActiveVehicleDTO _vehicle;
        private readonly ActiveVehicleTrolleyDTO _trolley;

        /// <summary>
        /// Initializes a new instance of the ActiveVehiclesTrolleyViewModel class.
        /// </summary>
        /// <param name="vehicle">Vehicle</param>
        /// <param name="trolley">Trolley</param>
        public ActiveVehiclesTrolleyViewModel(ActiveVehicleDTO vehicle, ActiveVehicleTrolleyDTO trolley)
        {
            _vehicle = vehicle;
            _trolley = trolley;
        }

        /// <summary>
        /// gets the Model
        /// </summary>
        public ActiveVehicleTrolleyDTO Model
        {
            get { return _trolley; }
        }

        /// <summary>
        /// Name and Description both return the trolley description.
        /// </summary>
        public string Name
        {
            get { return _trolley.Description; }
        }

        /// <summary>
        /// Gets Unique Code
        /// </summary>
        public string UniqueCode
        {
            get { return _trolley.UniqueCode; }
        }

        public string Description
        {
            get { return _trolley.Description; }
        }

        public string Destination
        {
            get { return _trolley.TransferPointName; }
        }

        public int PackCount
        {
            get { return _trolley.PackCount; }
        }

        public string Vehicle
        {
            get { return _vehicle.Registration; }
        }
        /// <summary>
        /// Checks for equality for this and another ActiveVehiclesTrolleyViewModel
        /// </summary>
        /// <param name="obj">The object to check for equality</param>
        /// <returns>True if the object is equal to this object</returns>
        public override bool Equals(object obj)
        {
            var activeAutoclavesPack = obj as ActiveVehiclesTrolleyViewModel;
            return activeAutoclavesPack != null && _trolley.Equals(activeAutoclavesPack.Model);
        }

        /// <summary>
        /// Gets the hashcode of the ActiveVehiclesTrolleyViewModel
        /// </summary>
        /// <returns>The hashcode</returns>
        public override int GetHashCode()
        {
            return _trolley.GetHashCode();
        }
    }
}
