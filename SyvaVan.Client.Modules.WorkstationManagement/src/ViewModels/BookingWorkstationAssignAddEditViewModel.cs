/*
 * Adds or edits a booking workstation record that links a workstation name to a hospital.
 * Navigation parameters supply the workstation name and the original hospital id. Editing loads
 * the record by id, while adding starts from a default record named after the current machine. The
 * hospital list loads asynchronously, and the save command is enabled only while the selected
 * hospital differs from the original. Moving away from an existing hospital asks for confirmation
 * before the base Save runs. After a save that names the local machine, the authorization
 * service's workstation hospital id is updated to match.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    [Export(typeof (IBookingWorkstationAssignAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BookingWorkstationAssignAddEditViewModel :
        AddEditRecordViewModel<BookingWorkstationDTO>, IBookingWorkstationAssignAddEditViewModel
    {
        private readonly IWorkstationManagementDataService _workstationManagementDataService;

        private ObservableCollection<ForeignKeyItem> _hospitalList;

        private DelegateCommand _bookingSaveCommand;
        /// <summary>
        /// Set in DispatchSaveRequest and read in OnSaved, so it records whether the saved record
        /// named this machine at the moment the request was sent.
        /// </summary>
        private bool _updatingLocalMachine;
        private string _workstaionName;

        /// <summary>
        /// Hospital id the record had when the view opened. Guid.Empty means the workstation had no
        /// hospital link. It is compared with Model.HospitalId both to enable saving and to decide
        /// whether to ask for confirmation.
        /// </summary>
        private Guid _originalHospitalId;

        [ImportingConstructor]
        public BookingWorkstationAssignAddEditViewModel(IWorkstationManagementDataService workstationManagementDataService)
        {
            _workstationManagementDataService = workstationManagementDataService;
            // CanSaveWorkstation is checked again whenever RaiseCanExecuteChanged is called, which
            // happens in the HospitalId setter and after an edit record loads.
            _bookingSaveCommand = new DelegateCommand(SaveWorkstation, CanSaveWorkstation);
        }

        public ICommand BookingSaveCommand
        {
            get { return _bookingSaveCommand; }
        }

        public string MachineName
        {
            get { return Model.WorkstationName; }
            set
            {
                if (Model.WorkstationName != value)
                {
                    Model.WorkstationName = value;
                    RaisePropertyChanged(() => MachineName);
                }
            }
        }

        public Guid HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                    // Changing the hospital is what can enable or disable saving, so the command
                    // is told to check again.
                    _bookingSaveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> HospitalList
        {
            get { return _hospitalList; }
            set
            {
                if (_hospitalList != value)
                {
                    _hospitalList = value;
                    RaisePropertyChanged(() => HospitalList);
                }
            }
        }

        private void ConfirmChanges()
        {
            // The message takes the old name from Model.HospitalName, which the HospitalId setter
            // does not change, and the new name from the list entry whose id matches. Save runs
            // only when the callback gets true. For example, going from hospital A to B reads
            // "from A" and then "to B".
            if (Model.HospitalId != _originalHospitalId)
            {
                var sb = new StringBuilder();
                sb.AppendLine("You are changing the Hospital this Workstation is allocated");
                sb.AppendLine("from " + Model.HospitalName);
                sb.AppendFormat("to {0}", _hospitalList.FirstOrDefault(x => x.Id == Model.HospitalId).Description);
                sb.Append(Environment.NewLine + Environment.NewLine);
                sb.Append("Please confirm you wish to proceed with this change.");

                RaiseConfirmInteractionRequest("Changing Hospital", sb.ToString(), c => { if (c) Save(); });
            }
            else
            {
                Save();
            }
        }

        private bool CanSaveWorkstation()
        {
            // With original Guid.Empty and Guid.Empty selected, saving stays disabled. Picking the
            // remove-link entry (Guid.Empty) when the original was a real hospital enables it.
            return Model != null &&
                   (Model.HospitalId != _originalHospitalId);
        }

        private void SaveWorkstation()
        {
            // With no existing link there is nothing to move away from, so the record is saved
            // without a prompt.
            if (_originalHospitalId == Guid.Empty)
            {
                Save();
                return;
            }

            ConfirmChanges();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(_workstationManagementDataService.GetHospitalWorkstationList,
                    list =>
                    {
                        HospitalList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                        // The remove entry carries Guid.Empty, so picking it clears the link. It
                        // is offered only when an original link exists.
                        if (_originalHospitalId != Guid.Empty)
                            HospitalList.Insert(0, new ForeignKeyItem(Guid.Empty, "*** REMOVE EXISTING LINK ***", true));
                    });
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = Resources.Resources.Label_AddBookingWorkstationAssgn_Header;
            // A new record starts with no hospital. A workstation name passed in by navigation
            // replaces the machine-name default from CreateDefaultModel.
            Model.HospitalId = Guid.Empty;
            if (!string.IsNullOrEmpty(_workstaionName))
                Model.WorkstationName = _workstaionName;
            // The model was written directly rather than through the setter, so bound views need
            // this notification.
            RaisePropertyChanged(() => HospitalId);
        }

        protected override void CreateDefaultModel()
        {
            Model = new BookingWorkstationDTO
                    {
                        WorkstationName = Environment.MachineName
                    };
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _workstaionName = GetValueFromContext("WorkstationName");
            // This becomes the original hospital for comparisons. When editing, the value from the
            // loaded record replaces it.
            _originalHospitalId = GetIdFromContextParameter("HospitalId");
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetBookingWorkstationRequest, BookingWorkstationResponse>(
                new GetBookingWorkstationRequest { EntityId = id}, response =>
                {
                    Model = response.Entity;
                    _bookingSaveCommand.RaiseCanExecuteChanged();
                    // Taking the loaded value as the original keeps saving disabled until the user
                    // picks a different hospital.
                    _originalHospitalId = Model.HospitalId;
                    callback();
                });
        }

        protected override void DispatchSaveRequest(Action<BookingWorkstationDTO> onSaved)
        {
            // The match is an exact string comparison with Environment.MachineName.
            _updatingLocalMachine = Model.WorkstationName == Environment.MachineName;

            DataService.DispatchRequest<SaveBookingWorkstationRequest, BookingWorkstationResponse>(
                new SaveBookingWorkstationRequest { Entity = Model}, response => onSaved(response.Entity));
        }

        protected override void OnSaved(BookingWorkstationDTO entity)
        {
            if (_updatingLocalMachine)
            {
                // Guid.Empty means no hospital link, so it is stored as null rather than as an
                // empty id.
                if (entity.HospitalId != Guid.Empty)
                    AuthorizationService.WorkstationHospitalId = entity.HospitalId;
                else
                    AuthorizationService.WorkstationHospitalId = null;
            }
            base.OnSaved(entity);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.RecordBooking;
        }
    }
}
