/*
 * Lists the active autoclaves for the user's default site location and shows the packs and
 * trolleys of the one selected. DispatchSearchRequest sends the search through the data service.
 * The reply goes first to the base callback, then SetAutoclaves copies Results into
 * LoadedAutoclaves and either selects the first header or shows a notification when there are
 * none. Each selection change runs SetPacks, which rebuilds Packs and Trolleys from
 * SelectedResult. The two wrapper classes turn one pack or trolley into display strings and count
 * as equal when their wrapped DTOs are equal.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.Linq.Expressions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;

using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    #region Autoclaves

    /// <summary>
    /// ViewModel implementation of the
    /// <see cref="IActiveAutoclavesViewModel"/>
    /// interface.
    /// </summary>
    /// <remarks>
    /// This ViewModel overrides some default behaviors regarding
    /// the navigation of the <see cref="IView"/>s that bind to it.
    /// </remarks>
    [Export(typeof(IActiveAutoclavesViewModel)),
    RegionMemberLifetime(KeepAlive = false)]
    public class ActiveAutoclavesViewModel : SearchResultsViewModel<ActiveAutoclaveFilterDTO, ActiveAutoclaveHeaderDTO>,
        IActiveAutoclavesViewModel
    {
        #region Local Variables

        DelegateCommand _filterCommand;
        /// <summary>
        /// Created once and never replaced; SetPacks clears and refills it, so bindings to Packs
        /// stay on the same collection instance.
        /// </summary>
        private readonly ObservableCollection<ActiveAutoclavesPackViewModel> _packs;
        /// <summary>
        /// Same lifetime as the pack list: one instance that SetPacks empties and rebuilds on each
        /// selection change.
        /// </summary>
        private readonly ObservableCollection<ActiveAutoclavesTrolleyViewModel> _trolleys;
        /// <summary>
        /// Backing store for LoadedAutoclaves. SetAutoclaves mirrors Results into it, and if the
        /// setter swaps in another instance, later searches fill that one instead.
        /// </summary>
        private ObservableCollection<ActiveAutoclaveHeaderDTO> _returnResults;

        #endregion

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ActiveAutoclavesViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ActiveAutoclavesViewModel()
        {
            _filterCommand = new DelegateCommand(FilterButton);                        
            _packs = new ObservableCollection<ActiveAutoclavesPackViewModel>();
            _trolleys = new ObservableCollection<ActiveAutoclavesTrolleyViewModel>();
            _returnResults = new ObservableCollection<ActiveAutoclaveHeaderDTO>();
        }

        public override string Title
        {
            get { return "Active Autoclaves"; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether or not the current
        /// authorization settings should show the Program column.
        /// </summary>
        public bool ShowProgramColumn
        {
            // Read from the authorization service on every get with no change notification, so a
            // view sees a new value only when it reads the property again.
            get { return AuthorizationService.HasMachineProgramFunction; }
        }

        #region Properties
        public ObservableCollection<ActiveAutoclaveHeaderDTO> LoadedAutoclaves
        {
            get { return _returnResults; }
            set
            {
                // PropertyChanged is raised only when a different collection instance is assigned;
                // assigning the current one does nothing.
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => LoadedAutoclaves);
                }
            }
        }
        public ObservableCollection<ActiveAutoclavesPackViewModel> Packs
        {
            get { return _packs; }
        }
        public ObservableCollection<ActiveAutoclavesTrolleyViewModel> Trolleys
        {
            get { return _trolleys; }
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
            // Both lists are cleared first, so a null selection or a move to another autoclave
            // leaves no rows from the previous one.
            _packs.Clear();
            _trolleys.Clear();

            if (SelectedResult != null)
            {                
                // Each wrapper also gets the owning header, and rows keep the order of
                // SelectedResult.Packs.
                foreach (ActiveMachinePackDTO pack in SelectedResult.Packs)
                {
                    _packs.Add(new ActiveAutoclavesPackViewModel(SelectedResult,
                                                                pack));
                }
                // A header's trolleys may be null or empty; either case leaves Trolleys empty
                // while Packs is still filled.
                if ((SelectedResult.AutoclaveTrolleys != null) && (SelectedResult.AutoclaveTrolleys.Any()))
                {
                    foreach (var at in SelectedResult.AutoclaveTrolleys)
                    {
                        _trolleys.Add(new ActiveAutoclavesTrolleyViewModel(SelectedResult,
                                                                    at));
                    }
                }
            }
        }

        protected override void OnSelectedResultChanged()
        {
            // Base handling runs first, then the detail lists are rebuilt from whatever
            // SelectedResult now holds.
            base.OnSelectedResultChanged();
            
            SetPacks();
        }

        private void SetAutoclaves()
        {
            // Cleared and refilled rather than replaced, so views bound to LoadedAutoclaves keep
            // the same instance.
            _returnResults.Clear();

            // A null Results is handled like an empty reply and leads to the notification below.
            if (Results != null)
            {
                foreach (var ac in Results)
                {
                    _returnResults.Add(ac);
                }
            }

            // For example, a reply with zero headers leaves the list empty and shows the message,
            // and the selection is not changed.
            if (_returnResults.Count == 0)
            {
                RaiseNotificationRequest("Active Autoclaves",
                    "There are currently no active autoclaves.");
            }
            else
            {
                // Results[0] is the same object as the first loaded item, because the loop adds
                // the headers themselves rather than copies. A non-empty search therefore leaves
                // the first autoclave selected.
                SelectedResult = Results[0];
            }            

            // Raised explicitly after the in-place refill, so bindings on the property itself read
            // it again.
            RaisePropertyChanged(() => LoadedAutoclaves);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveAutoclaveHeaderDTO>> callback)
        {
            // Overwrites the filter's site on every request sent from here, so searches are
            // limited to the user's default site location.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            // The reply is typed as ActiveAutoclavesResponse but is passed where
            // SearchEntityResponse<ActiveAutoclaveHeaderDTO> is expected, so it must derive from
            // that type.
            DataService.DispatchRequest(
                    new ActiveAutoclavesRequest() { EntityFilter = Filter },
                    (ActiveAutoclavesResponse response) =>
                    {
                        // The base callback must run before SetAutoclaves reads Results; in the
                        // other order, SetAutoclaves would copy Results before this response had
                        // been handled.
                        callback(response);
                        SetAutoclaves();
                    });
        }
    }

    /// <summary>
    /// Represents a ViewModel for interacting with a Pack that is currently loaded
    /// into an Autoclave.
    /// </summary>
    public class ActiveAutoclavesPackViewModel : NotificationObject
    {
        private readonly ActiveAutoclaveHeaderDTO _autoclave;
        private readonly ActiveMachinePackDTO _pack;
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ActiveAutoclavesPackViewModel"/> class.
        /// </summary>
        /// <param name="autoclave">The containing <see cref="ActiveAutoclaveHeaderDTO"/> model.</param>
        /// <param name="pack">The <see cref="ActiveMachinePackDTO"/> being wrapped.</param>
        public ActiveAutoclavesPackViewModel(ActiveAutoclaveHeaderDTO autoclave,
                                                    ActiveMachinePackDTO pack)
        {
            _autoclave = autoclave;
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
                // Model returns _pack, so this checks the value that is formatted. A missing load
                // time gives an empty string; otherwise the result is the current culture's short
                // date.
                if (Model.DateTimeLoaded != null)
                    return _pack.DateTimeLoaded.Value.ToShortDateString();

                return string.Empty;
            }
        }

        public string TimeLoaded
        {
            get
            {
                // Same null rule as DateLoaded, but formatted as the current culture's short time.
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
        /// Equality depends only on the wrapped pack, not on the owning header, so wrappers built
        /// over separate headers holding an equal pack compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var vm = obj as ActiveAutoclavesPackViewModel;
            return vm != null && _pack.Equals(vm._pack);
        }

        public override int GetHashCode()
        {
            // Uses the same pack as Equals, so equal wrappers always give equal hash codes.
            return _pack.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a ViewModel for interacting with a Trolley that is currently loaded
    /// into a Machine.
    /// </summary>
    public class ActiveAutoclavesTrolleyViewModel : NotificationObject
    {
        private readonly ActiveAutoclaveHeaderDTO _autoclave;
        private readonly AutoclaveTrolleyTrackingDTO _trolley;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ActiveAutoclavesTrolleyViewModel"/> class.
        /// </summary>
        /// <param name="autoclave">The containing <see cref="ActiveAutoclaveHeaderDTO"/> model.</param>
        /// <param name="trolley">The <see cref="AutoclaveTrolleyTrackingDTO"/> being wrapped.</param>
        public ActiveAutoclavesTrolleyViewModel(ActiveAutoclaveHeaderDTO autoclave,
                                                    AutoclaveTrolleyTrackingDTO trolley)
        {
            _autoclave = autoclave;
            _trolley = trolley;
        }

        public AutoclaveTrolleyTrackingDTO Model
        {
            get { return _trolley; }
        }

        public string Name
        {
            get { return _trolley.Name; }
        }

        public string DateLoaded
        {
            get
            {
                // A trolley without a load time shows an empty string rather than a default date.
                if (_trolley.DateTimeLoaded != null)
                    return _trolley.DateTimeLoaded.Value.ToShortDateString();

                return string.Empty;
            }
        }

        public string TimeLoaded
        {
            get
            {
                // Same null rule as DateLoaded, formatted as the current culture's short time.
                if (_trolley.DateTimeLoaded != null)
                    return _trolley.DateTimeLoaded.Value.ToShortTimeString();

                return string.Empty;
            }
        }

        /// <summary>
        /// Equality and the hash below both come only from the wrapped trolley DTO, so the two stay
        /// consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            var vm = obj as ActiveAutoclavesTrolleyViewModel;
            return vm != null && _trolley.Equals(vm._trolley);
        }

        public override int GetHashCode()
        {
            return _trolley.GetHashCode();
        }
    }

    #endregion
}
