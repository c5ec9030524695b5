/*
 * A Prism view model for the screen that creates or edits a loan kit order, shown as a region
 * view. Its bindable properties read and write through to the inherited `LoanKitFullDTO` `Model`.
 * Most setters also re-query the change-status command, so the command's enabled state follows the
 * fields. Navigation fires asynchronous requests for the lookup lists, and each callback replaces
 * its bound collection when it returns. Status changes go through a confirmation dialog raised by
 * an interaction request. A save sends the whole `Model` in a `SaveLoanKitRequest`, and save or
 * cancel is announced through `LoanKitOrderAddedEvent` with `true` or `false`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.LoanKit.Models;
using SyvaVan.Client.Modules.LoanKit.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Loan;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Loan;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Common.Validation.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. `KeepAlive = false` tells Prism to remove the view from
    /// its region once it is deactivated, so a later navigation gets a new instance.
    /// </summary>
    [Export(typeof(ILoanKitOrderAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoanKitOrderAddViewModel : AddEditRecordViewModel<LoanKitFullDTO>, ILoanKitOrderAddViewModel
    {
        #region Fields

        private readonly ILookupsDataService _lookupsDataService;
        private readonly ILoanKitDataService _loanKitDataService;
        private ISettingsService _settingsService;
        /// <summary>
        /// Holds the `FromFunction` navigation parameter, which is read in `OnNavigatedToView`.
        /// `IsFromBookingDetails` compares it against "BookingDetails".
        /// </summary>
        private string _fromFunction;

        /// <summary>
        /// Raised by `ChangeStatus` and exposed through `EditLoanKitStatus`. The view shows the
        /// dialog and hands back the `Confirmation` whose content is an `EditLoanKitStatusData`.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editLoanKitStatus;

        /// <summary>
        /// The lookup collections are replaced wholesale by the load callbacks, never edited in
        /// place, so each setter's reference check is enough to notify bindings.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _transferPoints;
        private ObservableCollection<LookupHeaderDTO> _reasonsForLoan;
        private ObservableCollection<ForeignKeyItem> _suppliers;
        private ObservableCollection<ConsultantListDTO> _consultants;
        private ObservableCollection<ProcedureListDTO> _procedures;

        /// <summary>
        /// Read once in the constructor. A later change to the system setting does not reach this
        /// instance.
        /// </summary>
        private bool _isLongDescription;

        /// <summary>
        /// `CanExecute` is `CanChangeStatus`. Setters for the fields that `CanChangeStatus`
        /// inspects call `RaiseCanExecuteChanged` so bound buttons re-evaluate.
        /// </summary>
        private DelegateCommand _changeStatusCommand;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public LoanKitOrderAddViewModel(ILookupsDataService lookupsDataService, ISettingsService settingsService, ILoanKitDataService loanKitDataService)
        {
            _lookupsDataService = lookupsDataService;
            _loanKitDataService = loanKitDataService;
            _settingsService = settingsService;

            // Fetched from the settings service at construction and used only by
            // `MaxDescriptionLength`.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.IsLongDescription);
            _changeStatusCommand = new DelegateCommand(ChangeStatus, CanChangeStatus);

            _editLoanKitStatus = new InteractionRequest<Confirmation>();
            Validator = new LoanKitValidator();
        }

        #endregion

        #region Properties

        public ICommand ChangeStatusCommand { get { return _changeStatusCommand; } }

        public int MaxDescriptionLength
        {
            // Example: with the long-description setting true the limit is 100 characters,
            // otherwise 60.
            get { return _isLongDescription ? 100 : 60; }
        }

        /// <summary>
        /// Like the other pass-through setters, this one writes only when the value differs, then
        /// notifies and re-queries the status command. An unchanged value produces no
        /// notifications.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? ReasonForLoanId
        {
            get { return Model.LoanReasonLookupId; }
            set
            {
                if (Model.LoanReasonLookupId != value)
                {
                    Model.LoanReasonLookupId = value;
                    RaisePropertyChanged(() => ReasonForLoanId);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? SupplierId
        {
            get { return Model.SupplierId; }
            set
            {
                if (Model.SupplierId != value)
                {
                    Model.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// `ConsultantId`, `ProcedureId` and `PatientReference` also re-query the command, although
        /// `CanChangeStatus` does not look at them, so the result does not change.
        /// </summary>
        public Guid? ConsultantId
        {
            get { return Model.ConsultantId; }
            set
            {
                if (Model.ConsultantId != value)
                {
                    Model.ConsultantId = value;
                    RaisePropertyChanged(() => ConsultantId);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? ProcedureId
        {
            get { return Model.ProcedureId; }
            set
            {
                if (Model.ProcedureId != value)
                {
                    Model.ProcedureId = value;
                    RaisePropertyChanged(() => ProcedureId);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PatientReference
        {
            get { return Model.PatientReference; }
            set
            {
                if (Model.PatientReference != value)
                {
                    Model.PatientReference = value;
                    RaisePropertyChanged(() => PatientReference);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ExternalReference
        {
            get { return Model.ExternalReference; }
            set
            {
                if (Model.ExternalReference != value)
                {
                    Model.ExternalReference = value;
                    RaisePropertyChanged(() => ExternalReference);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Neither `DailyCost` nor `CreateComment` re-queries the status command, since neither
        /// affects `CanChangeStatus`.
        /// </summary>
        public decimal? DailyCost
        {
            get { return Model.DailyCost; }
            set
            {
                if (Model.DailyCost != value)
                {
                    Model.DailyCost = value;
                    RaisePropertyChanged(() => DailyCost);
                }
            }
        }

        public DateTime? RequiredDate
        {
            get { return Model.RequiredDate; }
            set
            {
                if (Model.RequiredDate != value)
                {
                    Model.RequiredDate = value;
                    RaisePropertyChanged(() => RequiredDate);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PONumber
        {
            get { return Model.PONumber; }
            set
            {
                if (Model.PONumber != value)
                {
                    Model.PONumber = value;
                    RaisePropertyChanged(() => PONumber);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DateTime? ExpectedReturnDate
        {
            get { return Model.ExpectedReturnDate; }
            set
            {
                if (Model.ExpectedReturnDate != value)
                {
                    Model.ExpectedReturnDate = value;
                    RaisePropertyChanged(() => ExpectedReturnDate);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? TransferPointId
        {
            get { return Model.TransferPointId; }
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DateTime? TheatreDate
        {
            get { return Model.TheatreDate; }
            set
            {
                if (Model.TheatreDate != value)
                {
                    Model.TheatreDate = value;
                    RaisePropertyChanged(() => TheatreDate);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string CreateComment
        {
            get { return Model.CreateComment; }
            set
            {
                if (Model.CreateComment != value)
                {
                    Model.CreateComment = value;
                    RaisePropertyChanged(() => CreateComment);
                }
            }
        }

        /// <summary>
        /// Changing `Status` changes which branch `CanChangeStatus` takes, hence the re-query.
        /// `StatusDescription` is not notified here; `ChangeStatus` raises it itself.
        /// </summary>
        public LoanKitStatusEnum Status
        {
            get { return Model.Status; }
            set
            {
                if (Model.Status != value)
                {
                    Model.Status = value;
                    RaisePropertyChanged(() => Status);
                    _changeStatusCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Computed from `Model.Status` with no backing field, so bindings refresh only when
        /// something raises a change for it explicitly.
        /// </summary>
        public string StatusDescription
        {
            get
            {
                return Model.Status.GetStatusDescription();
            }
        }

        public bool IsFromBookingDetails
        {
            // An exact, case-sensitive match. A missing parameter leaves `_fromFunction` at
            // whatever `GetValueFromContext` returned, and anything other than "BookingDetails"
            // gives `false`.
            get { return _fromFunction == "BookingDetails"; }
        }

        /// <summary>
        /// Reference comparison: assigning the same collection instance again raises nothing.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ReasonsForLoan
        {
            get { return _reasonsForLoan; }
            set
            {
                if (_reasonsForLoan != value)
                {
                    _reasonsForLoan = value;
                    RaisePropertyChanged(() => ReasonsForLoan);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Suppliers
        {
            get { return _suppliers; }
            set
            {
                if (_suppliers != value)
                {
                    _suppliers = value;
                    RaisePropertyChanged(() => Suppliers);
                }
            }
        }

        public ObservableCollection<ConsultantListDTO> Consultants
        {
            get { return _consultants; }
            set
            {
                if (_consultants != value)
                {
                    _consultants = value;
                    RaisePropertyChanged(() => Consultants);
                }
            }
        }

        public ObservableCollection<ProcedureListDTO> Procedures
        {
            get { return _procedures; }
            set
            {
                if (_procedures != value)
                {
                    _procedures = value;
                    RaisePropertyChanged(() => Procedures);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Picks transfer points in two steps: it first asks the server for the transfer point
        /// configured for this workstation, and only if there is none does it fall back to the full
        /// list for the default site.
        /// </summary>
        private void LoadTransferPoints()
        {
            DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(new GetTransferWorkstationRequest(),
                response =>
                {
                    // A `Guid.Empty` id is treated the same as no configuration at all and takes
                    // the fallback branch.
                    if (response.Entity != null && response.Entity.TransferPointId != Guid.Empty)
                    {
                        //We have found Transfer Point configured to this workstation
                        ObservableCollection<ForeignKeyItem> ftl = new ObservableCollection<ForeignKeyItem>();
                        // The list holds only the workstation's own point, and it is preselected,
                        // which also re-queries the status command through the `TransferPointId`
                        // setter.
                        ftl.Add(new ForeignKeyItem { Id = response.Entity.TransferPointId, Description = response.Entity.TransferPointName });

                        TransferPoints = ftl;
                        TransferPointId = response.Entity.TransferPointId;
                    }
                    else
                    {
                        //We have not found specific Transfer Point related to this workstation
                        //Find all transfer points
                        _lookupsDataService.GetAllTransferLocationsByDefaultSite((tps) =>
                        {
                            // The fallback list is sorted by `Description`, and nothing is
                            // preselected, so `TransferPointId` keeps whatever value the model
                            // already had.
                            TransferPoints = new ObservableCollection<ForeignKeyItem>(tps.OrderBy(x => x.Description));
                        }, false);
                    }
                });
        }

        private void ChangeStatus()
        {
            // Guards against direct calls while the command is disabled, for example a new order
            // that still lacks required fields.
            if (!CanChangeStatus())
                throw new InvalidOperationException();

            // Offers exactly one target, so the dialog works as a toggle. From `NotComplete` the
            // only choice is `Complete`, and from any other status the only choice is
            // `NotComplete`.
            var statusCollection = new Dictionary<LoanKitStatusEnum, string>();

            //if we are changing to "Not Complete" status, we need to only be able to change it back to Complete 
            if (Model.Status == LoanKitStatusEnum.NotComplete)
                statusCollection.Add(LoanKitStatusEnum.Complete, LoanKitStatusEnum.Complete.GetStatusDescription());
            else
                statusCollection.Add(LoanKitStatusEnum.NotComplete, LoanKitStatusEnum.NotComplete.GetStatusDescription());

            // `Selected` starts as the current status's description and `Comment` as the existing
            // `StatusReason`, so the dialog opens with the stored values.
            var statusData = new EditLoanKitStatusData()
            {
                Statuses = statusCollection.Values,
                Selected = Status.GetStatusDescription(),
                Comment = Model.StatusReason           
            };

            _editLoanKitStatus.Raise(
                    new Confirmation { Title = "Edit Loan Kit Status", Content = statusData }
                , confirmation =>
                {
                    // A cancelled dialog leaves `Model.StatusReason` and `Status` untouched.
                    if (confirmation.Confirmed)
                    {
                        var result = (EditLoanKitStatusData)confirmation.Content;
                        Model.StatusReason = result.Comment;
                        // Maps the chosen description back to its enum key. If `Selected` matches
                        // no entry, `FirstOrDefault` yields `default(LoanKitStatusEnum)`. Example:
                        // from `Complete`, choosing the `NotComplete` description sets `Status` to
                        // `NotComplete`.
                        Status = statusCollection.Where(x => x.Value == result.Selected).Select(x => x.Key).FirstOrDefault();
                        // Needed because the `Status` setter does not notify `StatusDescription`.
                        RaisePropertyChanged(() => StatusDescription);
                    }
                });
        }

        /// <summary>
        /// Only a `NotComplete` order must have its required fields filled before the status can
        /// change. These are `Description`, `ExternalReference` and `PONumber` as non-blank text,
        /// plus reason, supplier, required date, expected return date, transfer point and theatre
        /// date. Any other status always returns `true`, so moving back to `NotComplete` is never
        /// blocked.
        /// </summary>
        private bool CanChangeStatus()
        {
            if (Model.Status == LoanKitStatusEnum.NotComplete)
            {
                // Text that is null, empty or only whitespace all counts as missing.
                if (string.IsNullOrWhiteSpace(Model.Description))
                    return false;

                if (!Model.LoanReasonLookupId.HasValue)
                    return false;

                if (!Model.SupplierId.HasValue)
                    return false;

                if (string.IsNullOrWhiteSpace(Model.ExternalReference))
                    return false;

                if (!Model.RequiredDate.HasValue)
                    return false;

                if (string.IsNullOrWhiteSpace(Model.PONumber))
                    return false;

                if (!Model.ExpectedReturnDate.HasValue)
                    return false;

                if (!Model.TransferPointId.HasValue)
                    return false;

                if (!Model.TheatreDate.HasValue)
                    return false;

                return true;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region Override Methods

        public override bool CanSave()
        {
            // Adds nothing to the base rule; saving is not gated by `CanChangeStatus`.
            return base.CanSave();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The permission the base class checks for saving.
            return PermissionEnum.LoanKitSaveII;
        }

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            // The base call runs first, and this code then writes to `Model.BookingId`, so `Model`
            // must already exist when the base call returns.
            base.OnNavigatedToView(navigationContext, callback);

            _fromFunction = GetValueFromContext("FromFunction");
            if (IsFromBookingDetails)
            {
                string bookingId = GetValueFromContext("BookingId");
                // `Guid.Parse` throws if `BookingId` is absent or not a valid GUID when the view
                // is opened from booking details.
                Model.BookingId = Guid.Parse(bookingId);
            }

            //load fk ids and descriptions in use
            DataService.DispatchRequest<GetLoanKitReasonLookupListRequest, LookupListResponse>(new GetLoanKitReasonLookupListRequest(),
              response =>
              {
                  // The reasons request, the supplier load and the transfer-point load are all
                  // started without waiting, so their callbacks can arrive in any order.
                  ReasonsForLoan = new ObservableCollection<LookupHeaderDTO>(response.Entities.OrderBy(x => x.Description));

                  if (IsFromBookingDetails)
                  {
                      // auto select addition when not for swap
                      LookupHeaderDTO newPatientLookup = null;
                      // When both `AddLoanKitOrder` and `SwapForLoanKitOrder` are present,
                      // `Addition` wins because it is checked first. Reasons whose `Name` is null
                      // are never matched.
                      if (!string.IsNullOrEmpty(GetValueFromContext("AddLoanKitOrder"))) newPatientLookup = ReasonsForLoan.FirstOrDefault(x => x.Name.HasValue && x.Name.Value == LookupNameEnum.Addition);
                      else if (!string.IsNullOrEmpty(GetValueFromContext("SwapForLoanKitOrder"))) newPatientLookup = ReasonsForLoan.FirstOrDefault(x => x.Name.HasValue && x.Name.Value == LookupNameEnum.Swap);

                      // If no matching reason is found, `ReasonForLoanId` keeps its existing
                      // value.
                      if (newPatientLookup != null)
                      {
                          ReasonForLoanId = newPatientLookup.Id;
                          // The setter already notifies on a change; this extra raise also
                          // refreshes bindings when the id was unchanged.
                          RaisePropertyChanged(() => ReasonForLoanId);
                      }
                  }
              });

            _lookupsDataService.GetSuppliers((suppliers) =>
            {
                // Suppliers keep the order the service returns them in, unlike the other lists,
                // which are sorted here.
                Suppliers = new ObservableCollection<ForeignKeyItem>(suppliers);

            });

            LoadTransferPoints();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            _loanKitDataService.GetAllConsultants(list =>
            {
                // Consultants are sorted by last name and then first name, and procedures by their
                // combined code-and-description text.
                Consultants = new ObservableCollection<ConsultantListDTO>(list.OrderBy(x => x.LastName).ThenBy(x => x.FirstName));
            });

            _loanKitDataService.GetAllProcedures(list =>
            {
                Procedures = new ObservableCollection<ProcedureListDTO>(list.OrderBy(x => x.CodeAndDescription));
            });
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // The add path keeps the base behaviour and only sets the title.
            Title = "Create Loan Kit Order";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The edit path sets only the title; the base method is not called here.
            Title = "Edit Loan Kit Order";
        }

        protected override void DispatchSaveRequest(Action<LoanKitFullDTO> onSaved)
        {
            // The whole `Model` is sent as the entity, and the server's returned entity is handed
            // to `onSaved`.
            DataService.DispatchRequest<SaveLoanKitRequest, LoanKitResponse>(new SaveLoanKitRequest { Entity = Model },
             response =>
             {
                 onSaved(response.Entity);
             });
        }

        protected override void CreateDefaultModel()
        {
            // New orders start active, at the user's default site, with status `NotComplete`.
            // Because of that status, every field `CanChangeStatus` requires must be filled before
            // the first status change.
            Model = new LoanKitFullDTO
            {
                IsActive = true,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                Status = LoanKitStatusEnum.NotComplete
            };
        }

        protected override void OnCancelButtonSelected()
        {
            // Listeners receive `false` for a cancel and `true` from `OnSaved`, in both cases
            // before the base handling runs.
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Publish(false);
            base.OnCancelButtonSelected();
        }

        protected override void OnSaved(LoanKitFullDTO entity)
        {
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Publish(true);
            base.OnSaved(entity);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Switches the session user control to the default schedule while this view is active.
            // `OnViewDeactivated` switches it back to the view control before calling the base
            // method.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.DefaultSchedule);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ViewUserControl);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Exposed as `IInteractionRequest` so the view can bind a trigger that shows the status
        /// dialog when `ChangeStatus` raises it.
        /// </summary>
        public IInteractionRequest EditLoanKitStatus
        {
            get { return _editLoanKitStatus; }
        }

        #endregion
    }
}
