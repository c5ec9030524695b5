/*
 * Edits one loan kit order. It loads the order by id, exposes its fields for binding, and keeps
 * its sets in two parallel lists: the grid's Packs collection and Model.Packs, which is what gets
 * saved. A clone taken at load and after each stay-open save, _modelCopy, is the baseline for the
 * status rules, for command availability and for the dirty check. Commands either raise popups
 * through interaction requests or navigate to other views in "PopupRegion". Views that change pack
 * data set _refreshPackList, so that returning here reloads pack details from the server. Saving
 * passes through DispatchSaveRequest, which may ask for confirmation or refuse before
 * SendSaveRequest runs, and OnSaved takes a new baseline when the view stays open.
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
using SyvaVan.Client.Infrastructure;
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
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// MEF exports the view model under its interface. RegionMemberLifetime with KeepAlive set to
    /// false lets Prism remove the view from its region once it is deactivated there.
    /// </summary>
    [Export(typeof (ILoanKitOrderEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoanKitOrderEditViewModel : AddEditRecordViewModel<LoanKitFullDTO>, ILoanKitOrderEditViewModel
    {
        /// <summary>
        /// These services are injected once in the constructor and never replaced. The print
        /// service is used only by the tag label and paperwork print paths.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        private readonly ILoanKitDataService _loanKitDataService;
        private readonly ISettingsService _settingsService;
        private readonly ILoanKitPrintService _loanKitPrintService;

        /// <summary>
        /// These are lookup lists for the form's pickers. Each is replaced as a whole when its
        /// asynchronous load returns, so the setters compare references and raise notifications
        /// only when a new collection arrives.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _transferPoints;
        private ObservableCollection<LookupHeaderDTO> _reasonsForLoan;
        private ObservableCollection<ForeignKeyItem> _suppliers;
        private ObservableCollection<ConsultantListDTO> _consultants;
        private ObservableCollection<ProcedureListDTO> _procedures;
        private ObservableCollection<LoanKitPackDTO> _packs;

        /// <summary>
        /// This is read once in the constructor from a system setting. It only selects between the
        /// two description limits in MaxDescriptionLength, so an order already open keeps the limit
        /// it started with.
        /// </summary>
        private bool _isLongDescription;

        /// <summary>
        /// This is the grid's current row, so it is an element of _packs and is not necessarily the
        /// matching Model.Packs entry. Most per-set command predicates read it.
        /// </summary>
        private LoanKitPackDTO _selectedSet;

        /// <summary>
        /// The set commands add, edit and remove entries in both pack lists, or open approval.
        /// Their predicates combine permission checks with the saved status in _modelCopy.
        /// </summary>
        private readonly DelegateCommand _addSetCommand;
        private readonly DelegateCommand _editSetCommand;
        private readonly DelegateCommand _removeSetCommand;
        private readonly DelegateCommand _approveSetCommand;

        /// <summary>
        /// These pack and media commands act on the pack behind the selected set
        /// (SelectedSet.PackId). Most of them set _refreshPackList so that the grid shows updated
        /// details on return.
        /// </summary>
        private readonly DelegateCommand _editPackCommand;
        private readonly DelegateCommand _editPackContentsCommand;
        private readonly DelegateCommand _itemActionCommand;
        private readonly DelegateCommand _imageAssignCommand;
        private readonly DelegateCommand _imageManageCommand;
        private readonly DelegateCommand _documentAssignCommand;
        private readonly DelegateCommand _documentManageCommand;
        private readonly DelegateCommand _videoAssignCommand;
        private readonly DelegateCommand _videoManageCommand;
        private readonly DelegateCommand _imageAndDocAssistCommand;

        /// <summary>
        /// This is built without a can-execute predicate, so Prism always reports it as executable.
        /// </summary>
        private readonly DelegateCommand _changeStatusCommand;

        private readonly DelegateCommand _printTagLabelCommand;
        private readonly DelegateCommand _printPaperworkCommand;
        private readonly DelegateCommand _saveStayOpenCommand;

        /// <summary>
        /// This is a clone of the order as loaded, or as last saved with the view kept open. It
        /// stays null until one of those responses arrives, which is why most predicates test it
        /// first. The status options, ActiveLoanKitRecord, IsStatusChanged and IsDirty all compare
        /// against it, not against the live Model.
        /// </summary>
        private LoanKitFullDTO _modelCopy;

        /// <summary>
        /// IsDirty cannot compare pack lists, so every set operation raises this flag instead. It
        /// is cleared by InitViewData, by a stay-open save and by a confirmed discard.
        /// </summary>
        private bool _setsChanged;

        /// <summary>
        /// This is the selected tab on the form. Tab 2 is the only one on which the print label
        /// action is visible.
        /// </summary>
        private int _tabIndex;

        /// <summary>
        /// This is set just before navigating to a pack or media popup, and it is consumed once in
        /// OnNavigatedBackToView. There it chooses between a server refresh of pack details and a
        /// plain rebuild of Packs from Model.Packs.
        /// </summary>
        private bool _refreshPackList;

        /// <summary>
        /// The view handles each raise by showing a popup and returning the edited Confirmation.
        /// _printQuantityRequest is shared by tag label printing and paperwork printing.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _addEditSet;
        private readonly InteractionRequest<Confirmation> _editLoanKitStatus;
        private readonly InteractionRequest<Confirmation> _printQuantityRequest;

        /// <summary>
        /// All commands are created here, before any property setter can run. The setters call
        /// RaiseCanExecuteChanged on these fields, so they must exist first.
        /// </summary>
        [ImportingConstructor]
        public LoanKitOrderEditViewModel(ILookupsDataService lookupsDataService, ISettingsService settingsService, ILoanKitDataService loanKitDataService, ILoanKitPrintService loanKitPrintService)
        {
            _lookupsDataService = lookupsDataService;
            _loanKitDataService = loanKitDataService;
            _settingsService = settingsService;
            _loanKitPrintService = loanKitPrintService;

            // Read only once, so a change to this system setting affects orders opened afterwards.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.IsLongDescription);

            _addSetCommand = new DelegateCommand(AddSet, CanAddSet);
            _editSetCommand = new DelegateCommand(EditSet, CanEditSet);
            _removeSetCommand = new DelegateCommand(RemoveSet, CanRemoveSet);
            _approveSetCommand = new DelegateCommand(ApproveSet, CanApproveSet);
            _editPackCommand = new DelegateCommand(EditPack, CanEditPack);
            _editPackContentsCommand = new DelegateCommand(EditPackContents, CanEditPackContents);
            _itemActionCommand = new DelegateCommand(ItemAction, CanItemAction);
            _imageAssignCommand = new DelegateCommand(AssignImage, CanAssignImage);
            _imageManageCommand = new DelegateCommand(EditImage, CanEditImage);
            _documentAssignCommand = new DelegateCommand(AssignDocument, CanAssignDocument);
            _documentManageCommand = new DelegateCommand(EditDocument, CanEditDocument);
            _videoAssignCommand = new DelegateCommand(AssignVideo, CanAssignVideo);
            _videoManageCommand = new DelegateCommand(EditVideo, CanEditVideo);
            _imageAndDocAssistCommand = new DelegateCommand(DocumentAssist, CanDocumentAssist);
            _changeStatusCommand = new DelegateCommand(ChangeStatus);
            _printTagLabelCommand = new DelegateCommand(PrintTagLabel, CanPrintTagLabel);
            _printPaperworkCommand = new DelegateCommand(PrintPaperwork, CanPrintPaperwork);
            _saveStayOpenCommand = new DelegateCommand(SaveAndStayOpen, CanSave);

            _addEditSet = new InteractionRequest<Confirmation>();
            _editLoanKitStatus = new InteractionRequest<Confirmation>();
            _printQuantityRequest = new InteractionRequest<Confirmation>();
            Validator = new Common.Validation.Loan.LoanKitValidator();
        }

        #region Commands
        /// <summary>
        /// Each command is exposed as ICommand for binding. The backing DelegateCommand stays
        /// private, so only this class can raise its CanExecuteChanged.
        /// </summary>
        public ICommand AddSetCommand
        {
            get { return _addSetCommand; }
        }

        public ICommand EditSetCommand
        {
            get { return _editSetCommand; }
        }

        public ICommand RemoveSetCommand
        {
            get { return _removeSetCommand; }
        }

        public ICommand ApproveSetCommand
        {
            get { return _approveSetCommand; }
        }

        public ICommand ChangeStatusCommand
        {
            get { return _changeStatusCommand; }
        }

        public ICommand PrintTagLabelCommand
        {
            get { return _printTagLabelCommand; }
        }

        public ICommand PrintPaperworkCommand
        {
            get { return _printPaperworkCommand; }
        }

        public ICommand EditPackCommand
        {
            get { return _editPackCommand; }
        }

        public ICommand EditPackContentsCommand
        {
            get { return _editPackContentsCommand; }
        }

        public ICommand ItemActionCommand
        {
            get { return _itemActionCommand; }
        }

        public ICommand AssignImageCommand
        {
            get { return _imageAssignCommand; }
        }

        public ICommand ManageImageCommand
        {
            get { return _imageManageCommand; }
        }

        public ICommand AssignDocumentCommand
        {
            get { return _documentAssignCommand; }
        }

        public ICommand ManageDocumentCommand
        {
            get { return _documentManageCommand; }
        }

        public ICommand AssignVideoCommand
        {
            get { return _videoAssignCommand; }
        }

        public ICommand ManageVideoCommand
        {
            get { return _videoManageCommand; }
        }

        public ICommand ImageAndDocAssistCommand
        {
            get { return _imageAndDocAssistCommand; }
        }

        public ICommand SaveStayOpenCommand
        {
            get { return _saveStayOpenCommand; }
        }

        #endregion

        /// <summary>
        /// This is evaluated on every read, and nothing in this class raises a change notification
        /// for it.
        /// </summary>
        public bool HasLoanKitOrderEditPermission
        {
            //edit
            get { return AuthorizationService.HasPermission(PermissionEnum.LoanKitOrderEdit); }
        }

        public bool HasLoanKitStatusUpdatePermission
        {
            //status update
            get { return AuthorizationService.HasPermission(PermissionEnum.LoanKitStatusUpdate); }
        }

        /// <summary>
        /// Details are editable for a Provisional order, or after the status was moved to Pending
        /// in this session. For example, an order loaded as Provisional and switched to Pending
        /// keeps IsStatusChanged true, so it stays editable. One loaded already as Pending is not
        /// editable.
        /// </summary>
        public bool CanEditDetails
        {
            get { return Model.Status == LoanKitStatusEnum.Provisional || (Model.IsStatusChanged && Model.Status == LoanKitStatusEnum.Pending); }
        }

        #region Properties

        /// <summary>
        /// This is passed into the add and edit set popups as the description limit: 100 characters
        /// with the long-description setting on, otherwise 60.
        /// </summary>
        public int MaxDescriptionLength
        {
            get { return (_isLongDescription ? 100 : 60); }
        }

        /// <summary>
        /// Each field wrapper below writes straight into Model and raises its change notification
        /// only when the value differs. Model must therefore be set before the view binds.
        /// </summary>
        public string UniqueCode
        {
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public DateTime CreationDate
        {
            get { return Model.CreationDate; }
            set
            {
                if (Model.CreationDate != value)
                {
                    Model.CreationDate = value;
                    RaisePropertyChanged(() => CreationDate);
                }
            }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public Guid? LoanReasonLookupId
        {
            get { return Model.LoanReasonLookupId; }
            set
            {
                if (Model.LoanReasonLookupId != value)
                {
                    Model.LoanReasonLookupId = value;
                    RaisePropertyChanged(() => LoanReasonLookupId);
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
                }
            }
        }

        /// <summary>
        /// Consultant and procedure changes also re-query the change status command.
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
                }
            }
        }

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

        public decimal? TotalCost
        {
            get { return Model.TotalCost; }
            set
            {
                if (Model.TotalCost != value)
                {
                    Model.TotalCost = value;
                    RaisePropertyChanged(() => TotalCost);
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
                }
            }
        }

        public string AdditionalComment
        {
            get { return Model.AdditionalComment; }
            set
            {
                if (Model.AdditionalComment != value)
                {
                    Model.AdditionalComment = value;
                    RaisePropertyChanged(() => AdditionalComment);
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
        /// This needs _modelCopy, because the setter dereferences it to work out IsStatusChanged.
        /// For example, with a saved status of Pending, setting RedFlagged makes the flag true.
        /// Setting Pending again makes it false, so CanEditDetails follows the change back.
        /// </summary>
        public LoanKitStatusEnum Status
        {
            get { return Model.Status; }
            set
            {
                if (Model.Status != value)
                {
                    Model.Status = value;
                    Model.IsStatusChanged = Model.Status != _modelCopy.Status;
                    RaisePropertyChanged(() => Status);
                }
            }
        }

        /// <summary>
        /// This is derived and has no notification of its own. ChangeStatus raises it after it sets
        /// Status.
        /// </summary>
        public string StatusDescription
        {
            get { return Status.GetStatusDescription(); }
        }

        /// <summary>
        /// The setter raises notifications even when the value is unchanged. It also refreshes
        /// IsPrintLabelVisible, which depends on the tab.
        /// </summary>
        public int TabIndex
        {
            get { return _tabIndex; }
            set
            {
                _tabIndex = value;
                RaisePropertyChanged(() => TabIndex);
                RaisePropertyChanged(() => IsPrintLabelVisible);
            }
        }

        /// <summary>
        /// Both the order and the tab decide this. The order must be active by its saved status,
        /// and tab 2 must be showing.
        /// </summary>
        public bool IsPrintLabelVisible
        {
            get { return ActiveLoanKitRecord && _tabIndex == 2; }
        }

        public DateTime? OrderDate
        {
            get { return Model.OrderDate; }
            set
            {
                if (Model.OrderDate != value)
                {
                    Model.OrderDate = value;
                    RaisePropertyChanged(() => OrderDate);
                }
            }
        }

        public string OrderedByOperatorName
        {
            get { return Model.OrderedByOperatorName; }
            set
            {
                if (Model.OrderedByOperatorName != value)
                {
                    Model.OrderedByOperatorName = value;
                    RaisePropertyChanged(() => OrderedByOperatorName);
                }
            }
        }

        /// <summary>
        /// Every command whose predicate reads SelectedSet is re-queried here. Add and approve do
        /// not depend on the selection and are left alone.
        /// </summary>
        public LoanKitPackDTO SelectedSet
        {
            get { return _selectedSet; }
            set
            {
                if (_selectedSet != value)
                {
                    _selectedSet = value;

                    _editSetCommand.RaiseCanExecuteChanged();
                    _removeSetCommand.RaiseCanExecuteChanged();

                    _printTagLabelCommand.RaiseCanExecuteChanged();

                    _editPackCommand.RaiseCanExecuteChanged();
                    _editPackContentsCommand.RaiseCanExecuteChanged();
                    _itemActionCommand.RaiseCanExecuteChanged();
                    _imageAssignCommand.RaiseCanExecuteChanged();
                    _imageManageCommand.RaiseCanExecuteChanged();
                    _documentAssignCommand.RaiseCanExecuteChanged();
                    _documentManageCommand.RaiseCanExecuteChanged();
                    _videoAssignCommand.RaiseCanExecuteChanged();
                    _videoManageCommand.RaiseCanExecuteChanged();
                    _imageAndDocAssistCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(() => SelectedSet);
                }
            }
        }

        /// <summary>
        /// This reads the saved status, not the edited one. Choosing Cancelled in the status popup
        /// therefore leaves the record active until the save goes through and _modelCopy is
        /// replaced.
        /// </summary>
        public bool ActiveLoanKitRecord
        {
            get { return (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)); }
        }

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

        /// <summary>
        /// CanApproveSet inspects this collection, so replacing it re-queries approve. EditSet
        /// assigns a fresh copy on purpose, which raises this setter and refreshes the grid.
        /// </summary>
        public ObservableCollection<LoanKitPackDTO> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    _approveSetCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(() => Packs);
                }
            }
        }

        #endregion Properties

        #region Routed Commands

        #region Command: Add Set

        /// <summary>
        /// The saved status must be one of the four listed. For example, an order saved as Issued
        /// cannot take new sets, even after its status is edited back in the popup.
        /// </summary>
        private bool CanAddSet()
        {
            var validStatus = new List<LoanKitStatusEnum>
            {
                LoanKitStatusEnum.Provisional,
                LoanKitStatusEnum.Pending,
                LoanKitStatusEnum.RedFlagged,
                LoanKitStatusEnum.SigningAndContents
            };

            return AuthorizationService.HasPermission(PermissionEnum.LoanKitSetEdit)
                   && _modelCopy != null
                   && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && validStatus.Contains(_modelCopy.Status));
        }

        /// <summary>
        /// The popup collects only a description, so a new set starts as a provisional entry with
        /// no PackId. The pack, media and print commands stay disabled for it.
        /// </summary>
        private void AddSet()
        {
            if (!CanAddSet()) throw new InvalidOperationException();

            var addLoanKitSetPopupData = new AddEditLoanKitPackData() {MaxDescriptionLength = MaxDescriptionLength};

            _addEditSet.Raise(new Confirmation
            {
                Title = "Add Provisional Loan Kit Set",
                Content = addLoanKitSetPopupData
            }, confirmation =>
            {
                // A cancelled popup leaves both lists and _setsChanged untouched.
                if (confirmation.Confirmed)
                {
                    var result = (AddEditLoanKitPackData) confirmation.Content;

                    var newSet = new LoanKitPackDTO
                    {
                        Id = Guid.NewGuid(),
                        IsActive = true,
                        ProvisionalDescription = result.Description,
                        ExternalLoanId = Model.Id
                    };

                    // The grid entry is added first so that its position matches the model entry
                    // added just after. Both are appended at the end of their lists.
                    _packs.Add(newSet);

                    // Each set is kept twice. _packs feeds the grid and has a real Id so it can be
                    // selected. Model.Packs is what gets saved, and an empty Id there marks the
                    // set as new for the server. The grid shows Model.Packs in the same order,
                    // less the removed saved sets it has dropped, because Edit and Remove find the
                    // model entry by the grid index.
                    var setDTO = new LoanKitPackDTO
                    {
                        Id = Guid.Empty,
                        IsActive = newSet.IsActive,
                        ProvisionalDescription = newSet.ProvisionalDescription,
                        ExternalLoanId = newSet.ExternalLoanId
                    };

                    Model.Packs.Add(setDTO);

                    _setsChanged = true;

                    _approveSetCommand.RaiseCanExecuteChanged();

                    // _packs is observable, so the grid already sees the new row. Raising Packs as
                    // well makes bindings on the property itself re-read it.
                    RaisePropertyChanged(() => Packs);
                }
            });
        }

        #endregion Command: Add Set

        #region Command: Edit Set

        /// <summary>
        /// Unlike CanAddSet, this allows any saved status except Cancelled, including Complete.
        /// </summary>
        private bool CanEditSet()
        {
            return (AuthorizationService.HasPermission(PermissionEnum.LoanKitSetEdit)
                    && SelectedSet != null && _modelCopy != null)
                   && (_modelCopy.Status != LoanKitStatusEnum.Cancelled);
        }

        /// <summary>
        /// The selected grid row is updated first, and its values are then copied into the model
        /// entry at the same visible position. When Packs was built from Model.Packs, both
        /// references point to the same object and the copy is harmless.
        /// </summary>
        private void EditSet()
        {
            if (!CanEditSet()) throw new InvalidOperationException();

            var myPopupData = new AddEditLoanKitPackData
            {
                MaxDescriptionLength = MaxDescriptionLength,
                Description = SelectedSet.ProvisionalDescription
            };

            _addEditSet.Raise(new Confirmation
            {
                Title = "Edit Provisional Loan Kit Set",
                Content = myPopupData
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var result = (AddEditLoanKitPackData) confirmation.Content;

                    // IsModified is set on both copies, so the model entry sent on save carries
                    // the flag alongside the new description.
                    SelectedSet.ProvisionalDescription = result.Description;
                    SelectedSet.IsModified = true;

                    // This relies on Packs and Model.Packs being in step by position. The set at
                    // grid index n must be the nth entry of Model.Packs that the grid shows.
                    var dispSet = Model.Packs.Where(p => p.IsActive || Packs.Contains(p)).ElementAt(Packs.IndexOf(SelectedSet));
                    dispSet.ProvisionalDescription = SelectedSet.ProvisionalDescription;
                    dispSet.IsModified = SelectedSet.IsModified;

                    _setsChanged = true;

                    _approveSetCommand.RaiseCanExecuteChanged();

                    // The new collection holds the same objects, so SelectedSet still refers to a
                    // row in the grid.
                    Packs = new ObservableCollection<LoanKitPackDTO>(_packs); //force the gui to refresh
                }
            });
        }

        #endregion Command: Edit Set

        #region Command: Approve Set

        /// <summary>
        /// All returns true for an empty list, so an order with no sets cannot be sent to approval.
        /// Packs must already hold a collection when this is evaluated.
        /// </summary>
        private bool CanApproveSet()
        {
            return AuthorizationService.HasPermission(PermissionEnum.LoanKitSetApprove) && !Packs.All(p => p.IsApproved) &&
                   _modelCopy != null && _modelCopy.Status != LoanKitStatusEnum.Cancelled;
        }

        /// <summary>
        /// The flag is raised before navigating, so the order counts as dirty even if the approval
        /// view is closed without changes. The live Model is passed to the approval view, so
        /// approvals made there apply to Model.Packs directly.
        /// </summary>
        private void ApproveSet()
        {
            if (!CanApproveSet()) throw new InvalidOperationException();

            _setsChanged = true;

            NavigateToView("PopupRegion", "ApproveLoanKitView", null, Model);
        }

        #endregion Command: Approve Set

        #region Command: Remove Set

        /// <summary>
        /// Unlike CanEditSet, this dereferences _modelCopy without a null test, so it relies on the
        /// order having been loaded or saved.
        /// </summary>
        private bool CanRemoveSet()
        {
            return (AuthorizationService.HasPermission(PermissionEnum.LoanKitSetEdit)
                    && SelectedSet != null) && _modelCopy.Status != LoanKitStatusEnum.Cancelled;
        }

        private void RemoveSet()
        {
            if (!CanRemoveSet()) throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Set",
                "This will remove the set from the list, are you sure you want to do this?", confirmed =>
                {
                    if (confirmed)
                    {
                        _setsChanged = true;
                        // The position is taken before anything is removed. Both lists are then
                        // searched at the same index.
                        int index = Packs.IndexOf(SelectedSet);

                        //just calling .remove() fails for existing set, it removes the set from the DTO,
                        //which breaks the observable list count
                        var modelSet = Model.Packs.Where(p => p.IsActive || Packs.Contains(p)).ElementAt(index);
                        // For example, say Model.Packs holds a saved set A and a new set B, and
                        // the grid shows them in that order. Removing index 1 finds B, whose empty
                        // Id marks it as never saved, so B is dropped outright. Removing index 0
                        // finds A instead, which stays in Model.Packs with IsActive false, so the
                        // save request still carries it.
                        if (modelSet.Id == Guid.Empty)
                        {
                            // The entry is found by reference, so an equal-looking duplicate
                            // elsewhere in the list is never removed by mistake.
                            Model.Packs.RemoveAt(Model.Packs.FindIndex(p => ReferenceEquals(p, modelSet)));
                        }
                        else
                        {
                            modelSet.IsActive = false;
                        }

                        _packs.Remove(SelectedSet);

                        _approveSetCommand.RaiseCanExecuteChanged();
                        RaisePropertyChanged(() => Packs);
                    }
                });
        }

        #endregion Command: Remove Set

        #region Command: Change Status

        /// <summary>
        /// The options come from the saved status, so the user can pick any status reachable from
        /// it, or revert to it, however often the popup is reopened. For example, with a saved
        /// status of Pending the popup offers Pending, Cancelled and Red Flagged each time.
        /// </summary>
        private void ChangeStatus()
        {
            IDictionary<LoanKitStatusEnum, string> statusCollection = GetLoanKitStatuses(_modelCopy.Status);

            var myPopupData = new EditLoanKitStatusData
            {
                Statuses = statusCollection.Values,
                Selected = Status.GetStatusDescription(),
                Comment = Model.StatusReason
            };

            _editLoanKitStatus.Raise(new Confirmation
            {
                Title = "Edit Loan Kit Status",
                Content = myPopupData
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var result = (EditLoanKitStatusData) confirmation.Content;

                    Model.StatusReason = result.Comment;

                    // The chosen description is mapped back to its enum key. If no value matches,
                    // FirstOrDefault yields default(LoanKitStatusEnum), so the descriptions in the
                    // collection have to be distinct.
                    Status = statusCollection.Where(x => x.Value == result.Selected).Select(x => x.Key).FirstOrDefault();

                    // The Status setter raises only Status. These two derived properties need
                    // their own notifications.
                    RaisePropertyChanged(() => StatusDescription);
                    RaisePropertyChanged(() => CanEditDetails);
                }
            });
        }

        #endregion Command: Change Status

        /// <summary>
        /// A workstation bound to a transfer point gets a single-entry list holding that point.
        /// Otherwise every transfer location of the default site is listed, sorted by description.
        /// </summary>
        private void LoadTransferPoints()
        {
            DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(new GetTransferWorkstationRequest(), response =>
            {
                if (response.Entity != null && response.Entity.TransferPointId != Guid.Empty)
                {
                    var points = new ObservableCollection<ForeignKeyItem>();
                    points.Add(new ForeignKeyItem {Id = response.Entity.TransferPointId, Description = response.Entity.TransferPointName});
                    TransferPoints = points;
                    return;
                }

                _lookupsDataService.GetAllTransferLocationsByDefaultSite(tps => { TransferPoints = new ObservableCollection<ForeignKeyItem>(tps.OrderBy(x => x.Description)); }, false);
            });
        }

        #region Command: Edit Pack For Kit

        /// <summary>
        /// A set needs a real pack (PackId) and PackEdit permission, and its saved status must be
        /// neither Cancelled nor Complete. The media and item action predicates below follow the
        /// same pattern with other permissions.
        /// </summary>
        private bool CanEditPack()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.PackEdit) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        /// <summary>
        /// The flag makes the return from the inventory view refresh the pack details shown in the
        /// grid.
        /// </summary>
        private void EditPack()
        {
            if (!CanEditPack()) throw new InvalidOperationException();

            _refreshPackList = true;

            var query = new UriQuery
            {
                {"id", SelectedSet.PackId.ToString()},
                {"FromFunction", "EditLoanKit"}
            };

            NavigateToView("PopupRegion", "AddEditInventoryView", query);
        }

        #endregion Command: Edit Pack For Kit

        #region Command: Edit Pack Contents For Kit

        private bool CanEditPackContents()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.PackEdit) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void EditPackContents()
        {
            if (!CanEditPackContents()) throw new InvalidOperationException();

            // The command stays enabled for limited-use packs. The type is checked only on
            // execution, which shows a notice and neither sets the refresh flag nor navigates.
            if (SelectedSet.PackTypeName == LookupNameEnum.LimitedUsePack)
            {
                RaiseNotificationRequest("Item Action", "Selected item is of type - Limited Use." + Environment.NewLine + "Cannot edit the details for limited use items");
                return;
            }

            _refreshPackList = true;

            var query = new UriQuery
            {
                {"id", SelectedSet.PackId.ToString()},
                {"IsEditingPackItems", "true"},
                {"IsImplantType", (SelectedSet.PackTypeName == LookupNameEnum.ImplantPack).ToString()}
            };

            NavigateToView("PopupRegion", "InventoryDetailView", query);
        }

        #endregion Command: Edit Pack Contents For Kit

        #region Command: Item Action

        private bool CanItemAction()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.InventoryUpdate) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void ItemAction()
        {
            if (!CanItemAction()) throw new InvalidOperationException();

            if (SelectedSet.PackTypeName == LookupNameEnum.LimitedUsePack)
            {
                RaiseNotificationRequest("Item Action", "Selected item is of type - Limited Use." + Environment.NewLine + "Cannot perform Item Action for limited use items");
                return;
            }

            // No refresh flag is set here. On return, Packs is rebuilt from Model.Packs without
            // asking the server.
            var uq = new UriQuery
            {
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "MissingPackDetailView", uq);
        }

        #endregion Command: Item Action

        #region Command: Document Assist

        /// <summary>
        /// This needs only a pack on the selected set. There is no permission or status check, and
        /// no refresh on return.
        /// </summary>
        private bool CanDocumentAssist()
        {
            if (SelectedSet != null)
            {
                return SelectedSet.PackId.HasValue;
            }
            return false;
        }

        private void DocumentAssist()
        {
            if (!CanDocumentAssist()) throw new InvalidOperationException();

            var uq = new UriQuery
            {
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "ImageDocumentAssistView", uq);
        }

        #endregion Command: Document Assist

        #region Command: Assign Image

        /// <summary>
        /// Assigning needs MediaAssign. The matching manage command needs MediaEdit and the set's
        /// assigned flag for that media type, so managing is disabled until something is assigned.
        /// </summary>
        private bool CanAssignImage()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.MediaAssign) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void AssignImage()
        {
            if (!CanAssignImage()) throw new InvalidOperationException();

            _refreshPackList = true;

            // IsEditing is False for a new assignment and True for managing existing media. The
            // target view reads both values from the query.
            var uq = new UriQuery
            {
                {"IsEditing", false.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "ImageAddEditView", uq);
        }

        #endregion Command: Assign Image

        #region Command: Manage Image

        private bool CanEditImage()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && SelectedSet.IsImageAssigned && AuthorizationService.HasPermission(PermissionEnum.MediaEdit) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void EditImage()
        {
            if (!CanEditImage()) throw new InvalidOperationException();

            _refreshPackList = true;

            var uq = new UriQuery
            {
                {"IsEditing", true.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "ImageAddEditView", uq);
        }

        #endregion Command: Manage Image

        #region Command: Assign Document

        private bool CanAssignDocument()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.MediaAssign) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void AssignDocument()
        {
            if (!CanAssignDocument()) throw new InvalidOperationException();

            _refreshPackList = true;

            var uq = new UriQuery
            {
                {"IsEditing", false.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "AllDocumentTypesAddEditView", uq);
        }

        #endregion Command: Assign Document

        #region Command: Manage Document

        private bool CanEditDocument()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && SelectedSet.IsDocumentAssigned && AuthorizationService.HasPermission(PermissionEnum.MediaEdit) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void EditDocument()
        {
            if (!CanEditDocument()) throw new InvalidOperationException();

            _refreshPackList = true;

            var uq = new UriQuery
            {
                {"IsEditing", true.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "AllDocumentTypesAddEditView", uq);
        }

        #endregion Command: Manage Document

        #region Command: Assign Video

        private bool CanAssignVideo()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && AuthorizationService.HasPermission(PermissionEnum.MediaAssign) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void AssignVideo()
        {
            if (!CanAssignVideo()) throw new InvalidOperationException();

            _refreshPackList = true;

            var uq = new UriQuery
            {
                {"IsEditing", false.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "VideoAddEditView", uq);
        }

        #endregion Command: Assign Video

        #region Command: Manage Video

        private bool CanEditVideo()
        {
            if (SelectedSet != null)
            {
                return (SelectedSet.PackId.HasValue && SelectedSet.IsVideoAssigned && AuthorizationService.HasPermission(PermissionEnum.MediaEdit) &&
                        (_modelCopy != null && (_modelCopy.Status != LoanKitStatusEnum.Cancelled && _modelCopy.Status != LoanKitStatusEnum.Complete)));
            }

            return false;
        }

        private void EditVideo()
        {
            if (!CanEditVideo()) throw new InvalidOperationException();

            _refreshPackList = true;

            var uq = new UriQuery
            {
                {"IsEditing", true.ToString()},
                {"id", SelectedSet.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "VideoAddEditView", uq);
        }

        #endregion Command: Manage Video

        #region Command: Save & Stay Open

        /// <summary>
        /// This uses the base class's CanSave predicate, so saving and stay-open saving are enabled
        /// under the same condition.
        /// </summary>
        private void SaveAndStayOpen()
        {
            Save(false);
        }

        #endregion Command: Save & Stay Open

        #endregion Routed Commands

        #region Data Requests/Responses

        /// <summary>
        /// The request names the order, plus the packs of unsaved entries. The server returns saved
        /// rows (non-empty Id) and detail rows for those extra packs (empty Id). For example, with
        /// saved S1 and unsaved U1 on pack P, a response of [S1', X with PackId P] gives a grid of
        /// [S1', U1 with X's details]. Unsaved entries without a pack are appended unchanged.
        /// </summary>
        private void RefreshPackDetails()
        {
            var request = new GetLoanKitPacksRequest
            {
                LoanKitId = Model.Id,
                ExtraPackIds = Model.Packs.Where(x => x.PackId.HasValue && x.Id == Guid.Empty).Select(x => x.PackId.Value).ToList()
            };

            DataService.DispatchRequest<GetLoanKitPacksRequest, LoanKitPackListResponse>(request, response =>
            {
                // Saved rows come from the server copy, so the grid no longer shares those objects
                // with Model.Packs. They are listed ahead of every unsaved entry.
                List<LoanKitPackDTO> list = response.Entities.Where(x => x.Id != Guid.Empty).ToList();

                foreach (var lk in Model.Packs.Where(x => x.Id == Guid.Empty))
                {
                    if (lk.PackId.HasValue)
                    {
                        // This is matched by PackId among the empty-Id rows. Only display and
                        // media count fields are copied, so the entry's provisional description
                        // and flags are kept.
                        LoanKitPackDTO dispLk = response.Entities.FirstOrDefault(x => x.Id == Guid.Empty && x.PackId == lk.PackId);
                        if (dispLk != null)
                        {
                            lk.Description = dispLk.Description;
                            lk.Code = dispLk.Code;
                            lk.GIAI = dispLk.GIAI;
                            lk.Type = dispLk.Type;
                            lk.InstQty = dispLk.InstQty;

                            lk.ImagesAssignedCount = dispLk.ImagesAssignedCount;
                            lk.DocumentsAssignedCount = dispLk.DocumentsAssignedCount;
                            lk.VideosAssignedCount = dispLk.VideosAssignedCount;
                        }
                    }

                    list.Add(lk);
                }

                Packs = new ObservableCollection<LoanKitPackDTO>(list);
            });
        }

        #endregion Data Requests/Responses

        #region Overridden Methods

        /// <summary>
        /// The base class checks this permission before saving. Here it is the same permission that
        /// HasLoanKitOrderEditPermission reports.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.LoanKitOrderEdit;
        }

        /// <summary>
        /// The three lookups are requested together and fill their collections in whatever order
        /// the responses arrive. The base call receives the navigation callback.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            //load reasons for loan
            DataService.DispatchRequest<GetLoanKitReasonLookupListRequest, LookupListResponse>(new GetLoanKitReasonLookupListRequest(), response =>
            {
                ReasonsForLoan = new ObservableCollection<LookupHeaderDTO>(response.Entities.OrderBy(x => x.Description));
            });

            //load suppliers
            _lookupsDataService.GetSuppliers(suppliers => { Suppliers = new ObservableCollection<ForeignKeyItem>(suppliers); });

            //load transfer points
            LoadTransferPoints();
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // This is the return from a popup that may have changed pack data on the server. A
            // refresh is requested only when some entry has a pack, and the flag is cleared either
            // way.
            if (_refreshPackList)
            {
                //load packs - we only want new packs or newly edited packs
                if (Model != null)
                {
                    if (Model.Packs.Count(x => x.PackId.HasValue) > 0)
                    {
                        RefreshPackDetails();
                    }
                }

                _refreshPackList = false;
            }
            else
            {
                // Without the flag, the grid is rebuilt from every entry of Model.Packs. Grid rows
                // and model entries are then the same objects.
                Packs = new ObservableCollection<LoanKitPackDTO>(Model.Packs);
            }
        }

        /// <summary>
        /// The grid, selection and tab are reset before the asynchronous load, so nothing is shown
        /// or selectable while the load is pending. The callback runs only after Model, the
        /// snapshot and Packs are all in place.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Loan Kit Order";

            Packs = new ObservableCollection<LoanKitPackDTO>();
            SelectedSet = null;
            TabIndex = 0;

            DataService.DispatchRequest<GetLoanKitRequest, LoanKitResponse>(new GetLoanKitRequest {EntityId = id}, response =>
            {
                Model = response.Entity;

                // Taking a separate object here keeps the baseline's own field values as loaded
                // while the user edits Model.
                _modelCopy = (LoanKitFullDTO) response.Entity.Clone();

                RaisePropertyChanged(() => CanEditDetails);
                RaisePropertyChanged(() => ActiveLoanKitRecord);

                if (response.Entity.Packs != null)
                {
                    // The grid is built from the loaded entries, so each row is the same object as
                    // its Model.Packs entry. The index mapping in edit and remove starts out
                    // exact.
                    Packs = new ObservableCollection<LoanKitPackDTO>(response.Entity.Packs);

                    RaisePropertyChanged(() => Packs);
                }

                // These predicates read Model and _modelCopy, which have only just been set.
                _printPaperworkCommand.RaiseCanExecuteChanged();
                _addSetCommand.RaiseCanExecuteChanged();

                callback.Invoke();
            });
        }

        /// <summary>
        /// A move into Cancelled or Complete needs confirmation. For example, saving with a saved
        /// status of Pending and an edited status of Cancelled asks "Cancel Loan Kit Order" first.
        /// An order already saved in either of these statuses saves without a prompt. Issued is
        /// refused while any entry of Model.Packs is unapproved, including entries removed with
        /// IsActive false. An order with no sets passes this check.
        /// </summary>
        protected override void DispatchSaveRequest(Action<LoanKitFullDTO> onSaved)
        {
            if (Model.Status == LoanKitStatusEnum.Cancelled || Model.Status == LoanKitStatusEnum.Complete)
            {
                //Check if status has changed before prompting for confirmation
                if (Model.Status != _modelCopy.Status)
                {
                    var title = (Model.Status == LoanKitStatusEnum.Cancelled ? "Cancel Loan Kit Order" : "Close Loan Kit Order");
                    var message = (Model.Status == LoanKitStatusEnum.Cancelled
                        ? "Are you sure you want to cancel this loan kit order?"
                        : "Are you sure you want to close this loan kit order? All kit items will be archived");

                    RaiseConfirmInteractionRequest(title, message, confirmed =>
                    {
                        if (confirmed)
                        {
                            SendSaveRequest(onSaved);
                        }
                    });

                    // The save now happens only inside the confirmation callback, and declining
                    // leaves Model as edited. These two statuses never reach the Issued check.
                    return;
                }
            }

            if (Model.Status == LoanKitStatusEnum.Issued)
            {
                if (!Model.Packs.All(p => p.IsApproved))
                {
                    RaiseNotificationRequest("Unapproved Packs", "There are packs that have not been approved, please approve all packs to progress.");
                    return;
                }
            }

            SendSaveRequest(onSaved);
        }

        #endregion Overridden Methods

        #region Overrides

        /// <summary>
        /// A new order starts active, Provisional and at the user's default site. _modelCopy is not
        /// set here.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new LoanKitFullDTO
            {
                IsActive = true,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                Status = LoanKitStatusEnum.Provisional
            };
        }

        /// <summary>
        /// This clears the set-change flag for a fresh view. Consultants are loaded sorted by last
        /// name then first name, and procedures by code and description.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _setsChanged = false;

            _loanKitDataService.GetAllConsultants(
                list => { Consultants = new ObservableCollection<ConsultantListDTO>(list.OrderBy(x => x.LastName).ThenBy(x => x.FirstName)); });

            _loanKitDataService.GetAllProcedures(
                list => { Procedures = new ObservableCollection<ProcedureListDTO>(list.OrderBy(x => x.CodeAndDescription)); });
        }

        /// <summary>
        /// Publishing false tells listeners that the order was closed without saving. A dirty form
        /// asks first, and declining keeps the view and its edits as they are.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            if (IsDirty())
            {
                RaiseConfirmInteractionRequest("Discard Changes", "Are you sure you want to discard all changes?", confirmed =>
                {
                    if (confirmed)
                    {
                        _setsChanged = false; //force naviagation back

                        EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Publish(false);

                        base.OnCancelButtonSelected();
                    }
                });
            }
            else
            {
                EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Publish(false);

                base.OnCancelButtonSelected();
            }
        }

        /// <summary>
        /// stayOpen is captured before the base handler runs, and listeners are told a save
        /// happened. When the view stays open, the saved entity becomes the new baseline. Packs is
        /// rebuilt from it, now carrying the server's ids, and the set flag is cleared so that
        /// IsDirty starts clean.
        /// </summary>
        protected override void OnSaved(LoanKitFullDTO entity)
        {
            bool stayOpen = !IsGoBackOnSave;
            
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Publish(true);

            base.OnSaved(entity);

            if (stayOpen)
            {
                _modelCopy = (LoanKitFullDTO) entity.Clone();

                RaisePropertyChanged(() => CanEditDetails);
                RaisePropertyChanged(() => ActiveLoanKitRecord);

                if (entity.Packs != null)
                {
                    Packs = new ObservableCollection<LoanKitPackDTO>(entity.Packs);

                    RaisePropertyChanged(() => Packs);
                }

                _setsChanged = false;

                _printPaperworkCommand.RaiseCanExecuteChanged();
                _addSetCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Session control is suspended while this view is active and resumed when it deactivates.
        /// The resume is published before the base call.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Suspend);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Resume);

            base.OnViewDeactivated();
        }

        /// <summary>
        /// This reflects over the public properties of Model's runtime type and reads the same
        /// properties from _modelCopy, so both must be set. It returns at the first difference.
        /// Values are compared by ToString, so for example decimals 5.0 and 5.00 count as
        /// different. Packs is judged only by _setsChanged.
        /// </summary>
        private bool IsDirty()
        {
            var properties = Model.GetType().GetProperties();

            foreach (var prop in properties)
            {
                if (prop.Name == "LastUpdateDate") continue; //ignore last update date as will always be different
                if (prop.Name == "Packs") //cant compare packs
                {
                    if (_setsChanged)
                    {
                        return true;
                    }
                }
                else //standard properties
                {
                    var currValue = prop.GetValue(Model, null);
                    var copyValue = prop.GetValue(_modelCopy, null);

                    if (currValue == null && copyValue != null) return true;
                    if (currValue != null && copyValue == null) return true;
                    if (currValue != null && copyValue != null)
                    {
                        if (currValue.ToString() != copyValue.ToString())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The whole Model is sent, including new entries with an empty Id and removed ones with
        /// IsActive false. The entity in the response goes to onSaved.
        /// </summary>
        private void SendSaveRequest(Action<LoanKitFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveLoanKitRequest, LoanKitResponse>(new SaveLoanKitRequest {Entity = Model},
                response => { onSaved.Invoke(response.Entity); });
        }

        #endregion Overrides

        /// <summary>
        /// The view binds its popup triggers to these three requests. AddLoanKitSet serves both the
        /// add and the edit set popups.
        /// </summary>
        public IInteractionRequest AddLoanKitSet { get { return _addEditSet; } }
        public IInteractionRequest EditLoanKitStatus { get { return _editLoanKitStatus; } }
        public IInteractionRequest PrintQuantityRequest { get { return _printQuantityRequest; } }

        #region Printing

        /// <summary>
        /// A tag label needs an approved set that has a pack, plus PackPrint permission.
        /// Provisional sets without a pack can never print.
        /// </summary>
        private bool CanPrintTagLabel()
        {
            if (SelectedSet != null && SelectedSet.IsApproved)
            {
                if (SelectedSet.PackId.HasValue)
                {
                    return AuthorizationService.HasPermission(PermissionEnum.PackPrint);
                }

                return false;
            }

            return false;
        }

        private void PrintTagLabel()
        {
            if(!CanPrintTagLabel()) throw new InvalidOperationException();

            RaiseTrayTagPrintQuantityRequest();
        }

        /// <summary>
        /// Unlike most predicates here, this reads the edited Model status. This class raises its
        /// CanExecuteChanged only after a load and after a stay-open save.
        /// </summary>
        private bool CanPrintPaperwork()
        {
            return Model.Status != LoanKitStatusEnum.Provisional && AuthorizationService.HasPermission(PermissionEnum.LoanKitPaperworkPrint);
        }

        /// <summary>
        /// The paperwork is printed from the order's server state by Model.Id. Unsaved edits
        /// therefore trigger a warning, and the user can still go ahead.
        /// </summary>
        private void PrintPaperwork()
        {
            if (!CanPrintPaperwork()) throw new InvalidOperationException();

            if (IsDirty())
            {
                var message = string.Format("There are changes to the loan kit that has not been saved. The paperwork will reflect the state the last time it was saved.{0}{0}Do you still want to print the paperwork?", Environment.NewLine);

                RaiseConfirmInteractionRequest("Pending Changes", message, c =>
                {
                    if (c)
                    {
                        RaisePaperworkPrintQuantityRequest();
                    }
                });
            }
            else
            {
                RaisePaperworkPrintQuantityRequest();
            }
        }

        private void RaiseTrayTagPrintQuantityRequest()
        {
            // The popup starts at 1 copy. If the returned text does not parse, int.TryParse sets
            // quantity to 0, so the initial 1 does not survive a bad entry. For example, "abc"
            // gives 0.
            _printQuantityRequest.Raise(new Confirmation { Title = "Copies To Print", Content = 1 }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var quantity = 1;
                    int.TryParse(confirmation.Content.ToString(), out quantity);

                    IList<Guid> packs = new List<Guid>();
                    // SelectedSet is read when the popup is confirmed. The PackId was checked by
                    // CanPrintTagLabel when the command ran.
                    packs.Add(SelectedSet.PackId.Value);

                    _loanKitPrintService.DisplayTagLabels(packs, quantity);
                }
            });
        }

        private void RaisePaperworkPrintQuantityRequest()
        {
            _printQuantityRequest.Raise(new Confirmation { Title = "Copies To Print", Content = 1 }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var quantity = 1;
                    int.TryParse(confirmation.Content.ToString(), out quantity);

                    _loanKitPrintService.DisplayPaperwork(Model.Id, quantity);
                }
            });
        }

        #endregion Printing

        #region Routed Command Helpers/Utility

        /// <summary>
        /// This maps a saved status to the statuses the popup may offer, and the current status is
        /// always included. For example, Provisional yields Provisional, Pending and Cancelled.
        /// Statuses without a case, such as Cancelled and Complete, yield only themselves. No case
        /// adds the current status again, which would make Dictionary.Add throw.
        /// </summary>
        private IDictionary<LoanKitStatusEnum, string> GetLoanKitStatuses(LoanKitStatusEnum status)
        {
            var statusCollection = new Dictionary<LoanKitStatusEnum, string>();

            //add current always
            statusCollection.Add(status, status.GetStatusDescription());

            switch (status)
            {
                case LoanKitStatusEnum.Provisional:
                    statusCollection.Add(LoanKitStatusEnum.Pending, LoanKitStatusEnum.Pending.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.Cancelled, LoanKitStatusEnum.Cancelled.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.Pending:
                    statusCollection.Add(LoanKitStatusEnum.Cancelled, LoanKitStatusEnum.Cancelled.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.RedFlagged, LoanKitStatusEnum.RedFlagged.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.RedFlagged:
                    statusCollection.Add(LoanKitStatusEnum.SigningAndContents, LoanKitStatusEnum.SigningAndContents.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.OnSite, LoanKitStatusEnum.OnSite.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.Dispute, LoanKitStatusEnum.Dispute.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.SigningAndContents:
                    statusCollection.Add(LoanKitStatusEnum.Issued, LoanKitStatusEnum.Issued.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.AmendmentMade, LoanKitStatusEnum.AmendmentMade.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.Dispute:
                    statusCollection.Add(LoanKitStatusEnum.Complete, LoanKitStatusEnum.Complete.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.Issued:
                    statusCollection.Add(LoanKitStatusEnum.OnSite, LoanKitStatusEnum.OnSite.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.AmendmentMade:
                    statusCollection.Add(LoanKitStatusEnum.ReturnPending, LoanKitStatusEnum.ReturnPending.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.Issued, LoanKitStatusEnum.Issued.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.OnSite:
                    statusCollection.Add(LoanKitStatusEnum.AmendmentMade, LoanKitStatusEnum.AmendmentMade.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.Issued, LoanKitStatusEnum.Issued.GetStatusDescription());
                    break;

                case LoanKitStatusEnum.ReturnPending:
                    statusCollection.Add(LoanKitStatusEnum.Issued, LoanKitStatusEnum.Issued.GetStatusDescription());
                    statusCollection.Add(LoanKitStatusEnum.Complete, LoanKitStatusEnum.Complete.GetStatusDescription());
                    break;
            }

            return statusCollection;
        }

        #endregion Routed Command Helpers/Utility
    }
}
