/*
 * Shows the active tunnel washers at the user's default site, the chambers of the chosen washer
 * and the packs in the chosen chamber, and offers add-items, cancel-queue and fail-chamber actions
 * on the chosen chamber. A search fills Results, SetWashers copies them into LoadedWashers and
 * selects the first washer, OnSelectedResultChanged rebuilds Chambers, and a change of
 * SelectedChamber rebuilds Packs and re-evaluates the three commands. Cancelling a queue locks the
 * washer on the server, cancels the chamber, unlocks it and then searches again so the lists are
 * rebuilt from fresh data.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Not kept alive in its region, so each navigation to the view gets a new instance with empty
    /// collections.
    /// </summary>
    [Export(typeof(IActiveChambersViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveChambersViewModel : SearchResultsViewModel<ActiveWasherFilterDTO, ActiveWasherDTO>,
                                           IActiveChambersViewModel
    {
        private ObservableCollection<ActiveChamberViewModel> _chambers;
        /// <summary>
        /// Backs LoadedWashers; SetWashers refills this instance in place rather than replacing it.
        /// </summary>
        private ObservableCollection<ActiveWasherDTO> _returnResults;
        private ObservableCollection<ActiveChambersPackViewModel> _packs;

        private ActiveChamberViewModel _selectedChamber;
        private DelegateCommand _addItemsCommand;
        private DelegateCommand _cancelQueueCommand;
        private DelegateCommand _failChamberCommand;

        #region Constructor
        [ImportingConstructor]
        public ActiveChambersViewModel()
        {
            _returnResults = new ObservableCollection<ActiveWasherDTO>();
            _chambers = new ObservableCollection<ActiveChamberViewModel>();
            _packs = new ObservableCollection<ActiveChambersPackViewModel>();

            // Each command pairs with a Can method that also guards execution; the Can state only
            // refreshes when OnSelectedChamberChanged raises CanExecuteChanged.
            _addItemsCommand = new DelegateCommand(AddItems, CanAddItems);
            _cancelQueueCommand = new DelegateCommand(CancelQueue, CanCancelQueue);
            _failChamberCommand = new DelegateCommand(FailChamber, CanFailChamber);
        }
        #endregion

        #region Properties
        #region Commands
        public ICommand AddItemsCommand { get { return _addItemsCommand; } }
        public ICommand CancelQueueCommand { get { return _cancelQueueCommand; } }
        public ICommand FailChamberCommand { get { return _failChamberCommand; } }
        #endregion

        public override string Title
        {
            get { return "Active Chambers"; }
        }

        public ActiveChamberViewModel SelectedChamber
        {
            get { return _selectedChamber; }
            // Only a new reference runs OnSelectedChamberChanged, so re-assigning the same chamber
            // object leaves the packs and command states as they are.
            set
            {
                if (_selectedChamber != value)
                {
                    _selectedChamber = value;
                    OnSelectedChamberChanged();
                }
            }
        }

        public ObservableCollection<ActiveWasherDTO> LoadedWashers
        {
            get { return _returnResults; }
            set
            {
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => LoadedWashers);
                }
            }
        }

        public ObservableCollection<ActiveChamberViewModel> Chambers
        {
            get { return _chambers; }
            set
            {
                if (_chambers != value)
                {
                    _chambers = value;
                    RaisePropertyChanged(() => Chambers);
                }
            }
        }

        public ObservableCollection<ActiveChambersPackViewModel> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    RaisePropertyChanged(() => Packs);
                }
            }
        }
        #endregion

        #region Methods
        #region Add Items
        private bool CanAddItems()
        {
            // Adding items needs a Garment chamber that already holds at least one item, plus the
            // ActiveChamberAdd permission.
            return SelectedChamber != null
                   && SelectedChamber.Model.Type == WasherChamberTypeEnum.Garment
                   && SelectedChamber.NumberOfItems > 0
                   && AuthorizationService.HasPermission(PermissionEnum.ActiveChamberAdd);
        }

        private void AddItems()
        {
            // Executing the command while its conditions fail throws instead of silently doing
            // nothing.
            if (!CanAddItems())
                throw new InvalidOperationException();

            var query = new UriQuery();
            // The query carries the chamber's stored ChamberNumber, not the DisplayChamberNumber
            // shown in the grid.
            query.Add("id", SelectedChamber.Model.WasherId.ToString());
            query.Add("ChamberNumber", SelectedChamber.Model.ChamberNumber.ToString());

            NavigateToView("PopupRegion", "ActiveChambersAddItemView", query);
        }
        #endregion

        #region Set Methods
        private void SetWashers()
        {
            // Reset the local cache
            _returnResults.Clear();

            // Add the new results
            if (Results != null)
            {
                foreach (ActiveWasherDTO result in Results)
                    _returnResults.Add(result);
            }

            // An empty search shows a notice and leaves SelectedResult unchanged; otherwise the
            // first washer is selected so its chambers can be listed.
            if (_returnResults.Count == 0)
                RaiseNotificationRequest("Active Chambers",
                                         "There are currently no active tunnel washers.");
            else
                SelectedResult = Results[0];

            // The in-place refill of LoadedWashers does not go through its setter, so bindings are
            // notified explicitly here.
            RaisePropertyChanged(() => LoadedWashers);
            RaisePropertyChanged(() => SelectedResults);
        }

        private void SetChambers()
        {
            Chambers.Clear();

            if (SelectedResult != null)
            {
                foreach (WasherChamberDTO chamber in SelectedResult.WasherChambers)
                {
                    _chambers.Add(new ActiveChamberViewModel(chamber,SelectedResult));
                }
            }

            // Chambers and _chambers are the same object here, so the setter sees no change and
            // raises nothing; the explicit notification below is what tells bindings.
            Chambers = _chambers;

            RaisePropertyChanged(() => Chambers);
        }

        public void SetPacks()
        {
            Packs.Clear();

            if (SelectedChamber != null)
            {
                foreach (ActiveMachinePackDTO pack in SelectedChamber.Model.Packs)
                {
                    // Each pack also gets the current washer so it can subtract that washer's
                    // chamber display offset.
                    _packs.Add(new ActiveChambersPackViewModel(pack,SelectedResult));
                }
            }
        }

        protected override void OnSelectedResultChanged()
        {
            // Base behaviour runs first, then the chamber list is rebuilt from the newly selected
            // washer.
            base.OnSelectedResultChanged();
            SetChambers();
        }

        private void OnSelectedChamberChanged()
        {
            // Packs are rebuilt before the commands re-evaluate, since all three depend on the
            // chamber just selected.
            SetPacks();

            _addItemsCommand.RaiseCanExecuteChanged();
            _cancelQueueCommand.RaiseCanExecuteChanged();
            _failChamberCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Cancel / Fail Chamber
        public PermissionEnum GetCancelOrFailChamberPermission(ActiveChamberViewModel chamber)
        {
            // A washer that unloads to the wash area needs the separate ToWashArea permission for
            // both cancelling and failing.
            return chamber.UnloadToWashArea ? PermissionEnum.ActiveChamberFailAndCancelToWashArea : PermissionEnum.ActiveChamberFailAndCancel;
        }

        #region Cancel Queue
        public bool CanCancelQueue()
        {
            // Same chamber conditions as adding items, but the permission depends on the washer's
            // UnloadToWashArea setting.
            return SelectedChamber != null
                   && SelectedChamber.Model.Type == WasherChamberTypeEnum.Garment
                   && SelectedChamber.NumberOfItems > 0
                   && AuthorizationService.HasPermission(GetCancelOrFailChamberPermission(SelectedChamber));
        }

        private void CancelQueue()
        {
            if (!CanCancelQueue())
                throw new InvalidOperationException();

            var sb = "Are you sure you wish to cancel the queue?" + Environment.NewLine + Environment.NewLine;
            sb += "All items will be removed from the queue and any queue " +
                  "added after this will also be cancelled." + Environment.NewLine + Environment.NewLine + "Do you wish to proceed?";

            RaiseConfirmInteractionRequest("Cancel Queue",
                 sb,
                 confirmed =>
                 {
                     // Declining the confirmation sends nothing to the server.
                     if (confirmed)
                         CancelQueueRequest();
                 });
        }

        private void CancelQueueRequest()
        {
            // SelectedResult and SelectedChamber are read when each callback runs, so the
            // selection must stay the same until the chain below finishes.
            var lockReq = new LockWasherRequest() { WasherId = SelectedResult.Id };
            DataService.DispatchRequest<LockWasherRequest, Common.Responses.Washer.LockUnlockResponse>(lockReq, lockWasherResponse =>
            {
                //Lock machine to ensure another request doesn't come in and do business whilst we're failing chambers.
                var cancelWasherChamberRequest = new CancelWasherChamberRequest() { Chamber = SelectedChamber.Model };
                // Nested inside the lock response, so the cancel is only sent after the lock has
                // been answered.
                DataService.DispatchRequest<CancelWasherChamberRequest, Common.Responses.EmptyResponse>(cancelWasherChamberRequest, cancelWasherResponse =>
                {
                    var unlockReq = new UnlockWasherRequest() { WasherId = SelectedResult.Id };
                    // The unlock is sent without waiting for its response; the refresh search
                    // starts straight after it.
                    DataService.DispatchRequest<UnlockWasherRequest, Common.Responses.Washer.LockUnlockResponse>(unlockReq);

                    // The callback replaces Results and calls SetWashers, and
                    // DispatchSearchRequest then calls SetWashers again after it.
                    DispatchSearchRequest(response =>
                    {
                        Results = new ObservableCollection<ActiveWasherDTO>(response.Entities);
                        SetWashers();
                    });
                });
            });
        }
        #endregion

        #region Fail Chamber
        public bool CanFailChamber()
        {
            // Failing applies only to Cytology chambers and, unlike cancelling, does not require
            // the chamber to hold items.
            return SelectedChamber != null
                   && SelectedChamber.Model.Type == WasherChamberTypeEnum.Cytology
                   && AuthorizationService.HasPermission(GetCancelOrFailChamberPermission(SelectedChamber));
        }

        public void FailChamber()
        {
            if (!CanFailChamber())
                throw new InvalidOperationException();

            var query = new UriQuery();
            query.Add("id", SelectedChamber.Model.WasherId.ToString());

            // Don't send the pack list
            SelectedChamber.Model.Packs.Clear();

            // Clearing the packs changes the selected chamber's own model, so that chamber shows
            // no packs again until the washers are reloaded; the model itself is passed as a
            // navigation parameter.
            NavigateToView("PopupRegion", "FailChamberView", query, SelectedChamber.Model);
        }
        #endregion
        #endregion
        #endregion

        #region Overrides
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<ActiveWasherDTO>> callback)
        {
            // The site and tunnel settings overwrite whatever the filter held, so every search is
            // limited to tunnel washers at the user's default site.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Filter.IsTunnel = true;

            DataService.DispatchRequest<ActiveWashersRequest, Common.Responses.Washer.ActiveWashersResponse>(new ActiveWashersRequest() { EntityFilter = Filter }, response =>
            {
                // The caller's callback runs first, so SetWashers reads whatever Results the
                // callback left.
                callback(response);
                SetWashers();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion
    }
}
