/*
 * Shows the washers the server reports as empty so the user can pick one. After a pick, it goes
 * back to the previous view and, in the extra-process flow, opens the extra-process popup for that
 * washer. OnNavigatedToView reads the "Process" value from the navigation context and builds the
 * title before calling the base method. InitViewData sends whatever _process holds with the washer
 * request, and SetWasherList uses it again to label washers. Setting WasherId re-evaluates whether
 * the OK command can run, and cancelling publishes an empty washer-load update before going back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using System.Windows.Input;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// View model for washer selection view. Displays a list of empty
    /// washers for selection.
    /// </summary>
    [Export(typeof(ISelectWasherViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectWasherViewModel : NavigationAwareViewModel, ISelectWasherViewModel
    {
        /// <summary>
        /// Enabled only while CanProceed is true, meaning a non-empty washer id is selected.
        /// </summary>
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelSelectedCommand;
        private ObservableCollection<WasherHeaderDTO> _washerList;
        /// <summary>
        /// Guid.Empty means no washer is selected, which keeps OK disabled.
        /// </summary>
        private Guid _washerId;
        /// <summary>
        /// Holds the "Process" navigation value. "ExtraProcess" turns on the status suffixes and
        /// the popup navigation, and any value is passed on in the washer request.
        /// </summary>
        private string _process;
        private string _title;

        [ImportingConstructor]
        public SelectWasherViewModel ()
        {
            // init commands
            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _cancelSelectedCommand = new DelegateCommand(CancelSelected);
        }

        #region "ISelectWasherViewModel Methods"

        /// <summary>
        /// Gets the paget title
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// Commands displayed in the Footer view
        /// </summary>
        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public ICommand CancelSelectedCommand
        {
            get { return _cancelSelectedCommand; }
        }

        private void CancelSelected()
        {
            // Publishes null as the payload, so subscribers get an update that carries no washer
            // before the view goes back.
            EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Publish(null);
            GoBackCommand.Execute(null);
        }

        /// <summary>
        /// Gets/sets the list of washers.
        /// </summary>
        public ObservableCollection<WasherHeaderDTO> WasherList
        {
            get
            {
                return _washerList;
            }
            set
            {
                if (_washerList != value)
                {
                    _washerList = value;
                    RaisePropertyChanged(() => WasherList); ;
                }
            }
        }

        /// <summary>
        /// Gets/sets the selected washer id.
        /// </summary>
        public Guid WasherId
        {
            get
            {
                return _washerId;
            }
            set
            {
                // Notifications fire only on a real change, and CanExecuteChanged lets a bound OK
                // button enable or disable as the selection moves to or from Guid.Empty.
                if (_washerId != value)
                {
                    _washerId = value;
                    RaisePropertyChanged(() => WasherId); ;
                    // update the canGo state
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Checks if washer is selected
        /// </summary>
        /// <returns></returns>
        private bool CanProceed()
        {
            return _washerId != Guid.Empty;
        }

        /// <summary>
        /// Selects a washer
        /// </summary>
        private void Proceed()
        {
            // Execute can be invoked without checking CanExecute, so the guard throws rather than
            // navigating with an empty id.
            if (CanProceed() == false)
            {
                throw new InvalidOperationException();
            }

            UriQuery navQuery = new UriQuery
            {
                { "id", _washerId.ToString() }
            };

            // The view is closed first, and only the extra-process flow then opens the popup with
            // the washer id; for any other process, proceeding just goes back.
            GoBack();

            if (_process == "ExtraProcess")
                NavigateToView("PopupRegion", "WasherExtraProcessView", navQuery);
        }

        #endregion "ISelectWasherViewModel Methods"

        #region "Helpers"

        /// <summary>
        /// Sets the washers to display
        /// </summary>
        /// <param name="washers">The wahser list</param>
        private void SetWasherList(IList<WasherHeaderDTO> washers)
        {

            // The received DTOs are renamed in place. For example, "Washer 3" with a processing
            // status becomes "Washer 3 (Processing)", and other statuses keep their names.
            if (_process == "ExtraProcess")
            {
                foreach (var washerHeaderDto in washers)
                {
                    if (washerHeaderDto.Status == TrackedEntityStatusEnum.WasherExtraProcessProcessing)
                    {
                        washerHeaderDto.Name += " (Processing)";
                    }
                    else if (washerHeaderDto.Status == TrackedEntityStatusEnum.WasherExtraProcessFail)
                    {
                        washerHeaderDto.Name += " (Failed)";
                    }
                }
            }

            // Assigning a whole new collection goes through the setter, so bindings get one
            // property change instead of one per item.
            WasherList = new ObservableCollection<WasherHeaderDTO>(washers);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // clear the washer selection
            WasherId = Guid.Empty;


            // fetch all the empty washer data
            GetAllEmptyWasherRequest requestData = new GetAllEmptyWasherRequest
            {
                IncludeLocked = false,
                RequestProcess = _process
            };

            // The response's entities go to SetWasherList. The request sets IncludeLocked to
            // false, so locked washers are not asked for.
            DataService.DispatchRequest<GetAllEmptyWasherRequest, WasherListResponse>(
                requestData, response => SetWasherList(response.Entities));
        }

        /// <summary>
        /// Override to handle navigation into view
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext,
            System.Action callback)
        {
            _process = GetValueFromContext("Process");
            // The title is rebuilt from scratch on each navigation, so the suffix is never
            // appended twice.
            _title = "Select Washer";
            if (!String.IsNullOrEmpty(_process) && _process == "ExtraProcess")
            {
                _title += " for Extra Process";
            }
            // Title has no setter, so the change must be raised explicitly for the binding to
            // update.
            RaisePropertyChanged(() => Title);

            // The base method is called only after _process and the title are set.
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion "Helpers"

    }
}
