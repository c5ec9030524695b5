/*
 * Lists the active storage cabinets for the user's default site location and shows the packs
 * loaded in the selected one. Each search sends a request through the data service and passes the
 * reply to the base callback. SetCabinets then copies Results into LoadedCabinets and either
 * selects the first cabinet or shows a notification. Each selection change rebuilds Packs from
 * SelectedResult. ActiveStorageCabinetPackViewModel turns one pack into display strings, and
 * wrappers count as equal when their wrapped packs are equal.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.Linq.Expressions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;

using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// ViewModel implementation of the
    /// <see cref="IActiveStorageCabinetsViewModel"/>
    /// interface.
    /// </summary>
    /// <remarks>
    /// This ViewModel overrides some default behaviors regarding
    /// the navigation of the <see cref="IView"/>s that bind to it.
    /// </remarks>
    [Export(typeof(IActiveStorageCabinetsViewModel)),
    RegionMemberLifetime(KeepAlive = false)]
    public class ActiveStorageCabinetsViewModel : SearchResultsViewModel<ActiveStorageCabinetFilterDTO, ActiveStorageCabinetDTO>,
        IActiveStorageCabinetsViewModel
    {
        #region Local Variables

        DelegateCommand _filterCommand;
        /// <summary>
        /// One instance for the view model's lifetime; SetPacks only clears and refills it, so
        /// bindings stay attached.
        /// </summary>
        private readonly ObservableCollection<ActiveStorageCabinetPackViewModel> _packs;
        /// <summary>
        /// Backing store for LoadedCabinets. SetCabinets fills it in place, and the setter can
        /// replace the instance that later searches fill.
        /// </summary>
        private ObservableCollection<ActiveStorageCabinetDTO> _returnResults;


        #endregion

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ActiveStorageCabinetsViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ActiveStorageCabinetsViewModel()
        {
            _filterCommand = new DelegateCommand(FilterButton);                        
            _packs = new ObservableCollection<ActiveStorageCabinetPackViewModel>();
            _returnResults = new ObservableCollection<ActiveStorageCabinetDTO>();
        }

        public override string Title
        {
            get { return "Active Storage Cabinets"; }
        }
        

        #region Properties
        public ObservableCollection<ActiveStorageCabinetDTO> LoadedCabinets
        {
            get { return _returnResults; }
            set
            {
                // Notifies only when a different collection instance is assigned.
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => LoadedCabinets);
                }
            }
        }
        public ObservableCollection<ActiveStorageCabinetPackViewModel> Packs
        {
            get { return _packs; }
        }        
        #endregion

        #region Commands
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }
        #endregion

        private void FilterButton()
        {
        }

        private void SetPacks()
        {
            // Cleared first, so a null selection or a switch to another cabinet leaves no rows
            // from the previous one.
            _packs.Clear();

            if (SelectedResult != null)
            {                
                // Rows keep the order of SelectedResult.Packs, and each wrapper also holds the
                // owning cabinet.
                foreach (ActiveMachinePackDTO pack in SelectedResult.Packs)
                {
                    _packs.Add(new ActiveStorageCabinetPackViewModel(SelectedResult,
                                                                pack));
                }
            }
        }

        protected override void OnSelectedResultChanged()
        {
            // Base handling runs first, then Packs is rebuilt from the current SelectedResult.
            base.OnSelectedResultChanged();
            
            SetPacks();
        }

        private void SetCabinets()
        {
            // Refilled in place so views bound to LoadedCabinets keep the same collection
            // instance.
            _returnResults.Clear();

            if (Results != null)
            {
                foreach (var ac in Results)
                {
                    _returnResults.Add(ac);
                }
            }

            // A null Results and an empty reply both end here: the list stays empty, the message
            // is shown and the selection is left unchanged.
            if (_returnResults.Count == 0)
            {
                RaiseNotificationRequest("Active Storage Cabinets",
                    "There are currently no active cabinets.");
            }
            else
            {
                // The first cabinet returned becomes the selection, so a non-empty search never
                // leaves the detail list without a source.
                SelectedResult = Results[0];
            }

            // Raised explicitly because the in-place refill does not change the property's value.
            RaisePropertyChanged(() => LoadedCabinets);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveStorageCabinetDTO>> callback)
        {
            // Set on every request sent from here, so the search is limited to the user's default
            // site location whatever the filter held before.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            DataService.DispatchRequest(
                    new ActiveStorageCabinetsRequest() { EntityFilter = Filter },
                    (ActiveStorageCabinetsResponse response) =>
                    {
                        // The base callback runs before SetCabinets reads Results; swapping them
                        // would copy Results before this response had been handled.
                        callback(response);
                        SetCabinets();
                    });
        }
    }

    /// <summary>
    /// Represents a ViewModel for interacting with a Pack that is currently loaded
    /// into a Storage Cabinet.
    /// </summary>
    public class ActiveStorageCabinetPackViewModel : NotificationObject
    {
        private readonly ActiveStorageCabinetDTO _cabinet;
        private readonly ActiveMachinePackDTO _pack;
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ActiveStorageCabinetPackViewModel"/> class.
        /// </summary>
        /// <param name="cabinet">The containing <see cref="ActiveStorageCabinetDTO"/> model.</param>
        /// <param name="pack">The <see cref="ActiveMachinePackDTO"/> being wrapped.</param>
        public ActiveStorageCabinetPackViewModel(ActiveStorageCabinetDTO cabinet,
                                                    ActiveMachinePackDTO pack)
        {
            _cabinet = cabinet;
            _pack = pack;
        }

        public ActiveMachinePackDTO Model
        {
            get { return _pack; }
        }

        public string Barcode
        {
            get { return _pack.UniqueCode; }
        }

        public string UserCode
        {
            get { return _pack.UserCode; }
        }

        public string GIAI
        {
            get { return _pack.GIAI; }
        }

        public string Description
        {
            get { return _pack.Description; }
        }

        public int Quantity
        {
            get { return _pack.Quantity; }
        }

        public int Lot
        {
            get { return _pack.Lotnumber; }
        }

        public string DateLoaded
        {
            get
            {
                // Model and _pack are the same object. A missing load time yields an empty string;
                // otherwise the result is the current culture's short date.
                if (Model.DateTimeLoaded != null)
                    return _pack.DateTimeLoaded.Value.ToShortDateString();

                return string.Empty;
            }
        }

        public string TimeLoaded
        {
            get
            {
                // Same null rule, formatted as the current culture's short time.
                if (Model.DateTimeLoaded != null)
                    return _pack.DateTimeLoaded.Value.ToShortTimeString();
                return string.Empty;
            }
        }

        public string Operator
        {
            get { return _pack.LastOperator; }
        }

        /// <summary>
        /// Only the wrapped pack decides equality and the hash code, and the owning cabinet is
        /// ignored, so equal wrappers always hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            var vm = obj as ActiveStorageCabinetPackViewModel;
            return vm != null && _pack.Equals(vm._pack);
        }

        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }
    }
}
