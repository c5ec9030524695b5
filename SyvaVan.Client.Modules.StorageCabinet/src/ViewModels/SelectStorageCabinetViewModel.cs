/*
 * Lets the user pick one cabinet from a list of empty storage cabinets. In the "ExtraProcess" flow
 * it then opens the extra-process popup for that cabinet. OnNavigatedToView stores the "Process"
 * context value and builds the title from it. InitViewData clears the selection and requests the
 * list, sending the stored process value, and the reply fills CabinetList. Selecting a cabinet
 * sets CabinetId, which enables OK. Cancel publishes the load-updated event with a null payload
 * and goes back.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StorageCabinet.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// The class is exported to MEF under its interface. With KeepAlive set to false, Prism removes
    /// the view from its region once it is navigated away from.
    /// </summary>
    [Export(typeof(ISelectStorageCabinetViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectStorageCabinetViewModel : NavigationAwareViewModel,
                                     ISelectStorageCabinetViewModel
    {
        /// <summary>
        /// The OK command is tied to CanProceed, so it stays disabled until a cabinet id is set.
        /// </summary>
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _cancelSelectedCommand;
        private ObservableCollection<StorageCabinetHeaderDTO> _cabinetList;
        private Guid _cabinetId;
        /// <summary>
        /// The "Process" navigation value. It controls the title, the RequestProcess sent for the
        /// list, the status suffixes added to names, and whether OK opens a popup.
        /// </summary>
        private string _process;
        private string _title;

        [ImportingConstructor]
        public SelectStorageCabinetViewModel()
        {
            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _cancelSelectedCommand = new DelegateCommand(CancelSelected);
        }

        #region Public Properties

        public string Title
        {
            get { return _title; }
        }

        public ICommand OKCommand
        {
            get
            {
                return _okCommand;
            }
        }

        public ICommand CancelSelectedCommand
        {
            get
            {
                return _cancelSelectedCommand;
            }
        }

        private void CancelSelected()
        {
            // Publishes the load-updated event with a null payload before leaving, as the
            // out-of-service view also does on cancel.
            this.EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
            GoBackCommand.Execute(null);
        }

        public ObservableCollection<StorageCabinetHeaderDTO> CabinetList
        {
            get
            {
                return _cabinetList;
            }
            set
            {
                if (_cabinetList != value)
                {
                    _cabinetList = value;
                    RaisePropertyChanged(() => CabinetList);
                }
            }
        }
        
        public Guid CabinetId
        {
            get
            {
                return _cabinetId;
            }
            set
            {
                if (_cabinetId != value)
                {
                    _cabinetId = value;
                    RaisePropertyChanged(() => CabinetId);
                    // Re-evaluates CanProceed so the bound OK button follows the selection.
                    // Without this call the button would keep its previous enabled state.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }        
        
        private bool CanProceed()
        {
            // Guid.Empty stands for no selection. InitViewData resets the id to this value.
            return _cabinetId != Guid.Empty;
        }

        private void Proceed()
        {
            // Guards calls to Execute that skip the CanExecute check.
            if (!CanProceed())
            {
                throw new InvalidOperationException();
            }

            // The id is copied into the query before GoBack runs. For any process other than
            // "ExtraProcess", OK only goes back and the choice is not passed on.
            UriQuery query = new UriQuery();
            query.Add("id", _cabinetId.ToString());

            GoBack();
            // This is an exact, case-sensitive comparison with the stored context value.
            if (_process == "ExtraProcess")
            {
                     base.NavigateToView("PopupRegion",
                    "StorageCabinetExtraProcessView",
                    query);
            }
        }
        
        private void SetCabinetList(IList<StorageCabinetHeaderDTO> cabinets)
        {
            if (_process == "ExtraProcess")
            {
                foreach (StorageCabinetHeaderDTO cabinet in cabinets)
                {
                    if (cabinet.Status == TrackedEntityStatusEnum.Processing)
                    {
                        // Names are changed on the received objects themselves. For example, a
                        // Processing cabinet named "Cab 3" is listed as "Cab 3 (Processing)".
                        // Other statuses, and every status outside "ExtraProcess", keep their
                        // names.
                        cabinet.Name += " (Processing)";
                    }
                    else if (cabinet.Status == TrackedEntityStatusEnum.Failed)
                    {
                        cabinet.Name += " (Failed)";
                    }
                }
            }
            // A new collection replaces the old one through the setter, which raises the change
            // notification for the list binding.
            CabinetList = new ObservableCollection<StorageCabinetHeaderDTO>(cabinets);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The id is reset before the request, so OK is disabled while the list loads and an
            // earlier choice cannot carry over.
            CabinetId = Guid.Empty;

            // IncludeLocked is false, so locked cabinets are not asked for.
            DataService.DispatchRequest(new GetAllEmptyStorageCabinetsRequest
            {
                IncludeLocked = false,
                RequestProcess = _process
            },
            (StorageCabinetListResponse response) =>
                        {
                            SetCabinetList(response.Entities);
                        });
        }

        #endregion

        #region Event handlers

        public override void OnNavigatedToView(NavigationContext navigationContext,
            Action callback)
        {
            // The value is read from the navigation context before the base call, and InitViewData
            // later sends it.
            _process = GetValueFromContext("Process");
            // The title is rebuilt from scratch on each navigation, so a suffix from an earlier
            // visit does not pile up.
            _title = "Select Storage Cabinets";
            if (!string.IsNullOrEmpty(_process) && _process == "ExtraProcess")
            {
                _title += " for Extra Process";
            }

            // Title has no setter, so its change notification is raised by hand once _title is
            // set.
            RaisePropertyChanged(() => Title);

            base.OnNavigatedToView(navigationContext, callback);
        }        

        #endregion
    }
}
