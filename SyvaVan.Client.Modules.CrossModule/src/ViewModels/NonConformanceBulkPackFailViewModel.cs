/*
 * Records a non-conformance against a pack, or against a bulk "fail all" selection, using a model
 * taken from the navigation region's context. When the model names a pack and is not fail-all, the
 * pack header and contents are fetched, and the GIAI lines become selectable items shown in a
 * dialog. A reason is set either by scanning a code or by picking one from a list; both paths end
 * in a service request that fills the model's reason id and unique code. Saving copies the
 * selected pack items into the model and sends it to the service. On success it navigates back,
 * and the save flag is then published on deactivation so the caller learns whether anything was
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Prism removes this view from its region once it is navigated away from, because KeepAlive is
    /// false.
    /// </summary>
    [Export(typeof(INonConformanceBulkPackFailViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class NonConformanceBulkPackFailViewModel : AddEditViewModel<NonConformanceBulkPackFailDTO>, INonConformanceBulkPackFailViewModel
    {
        private ICrossModuleDataService _crossModuleDataService;
        private ObservableCollection<LookupHeaderDTO> _rootCauseList;
        private ObservableCollection<LookupHeaderDTO> _actionStatusList;
        private ObservableCollection<ForeignKeyItem> _reasonList;
        private ObservableCollection<ForeignKeyItem> _operatorList;
        /// <summary>
        /// Scan state lives outside the model. Only a successful scan or selection copies the
        /// resolved code into Model.ReasonUniqueCode.
        /// </summary>
        private string _reasonCode;
        private string _reasonResult;
        private ScanStatusEnum? _reasonStatus;
        /// <summary>
        /// Working list of the pack's GIAI lines. The IsSelected flag on each entry decides whether
        /// it goes into Model.PackItemList on save.
        /// </summary>
        private List<NonConformancePackItemDTO> _availablePackItems;
        private PackHeaderDTO _pack;

        /// <summary>
        /// Set by the scan and select handlers. The setter stores the value without raising a
        /// change notification.
        /// </summary>
        private bool _isReasonFocused;

        private readonly InteractionRequest<Confirmation> _selectReasonRequest;
        private readonly InteractionRequest<Confirmation> _selectPackItemRequest;

        private DelegateCommand _selectReasonCommand;
        private DelegateCommand _reasonScanCommand;
        private DelegateCommand _packItemsCommand;
        private DelegateCommand<string> _clearcommand;

        /// <summary>
        /// These limits are exposed for binding and used to build the "length / max" counter text.
        /// </summary>
        private static readonly decimal _commentMaxLength = 500m;

        private static readonly decimal _reasonDetailsMaxLength = 500m;

        private static readonly decimal _rootCauseDetailsMaxLength = 500m;

        private static readonly decimal _signOffCommentMaxLength = 500m;

        /// <summary>
        /// Reset to false on every navigation and set to true only after a successful save
        /// response. It is published to listeners when the view deactivates.
        /// </summary>
        private bool _isSave;
        private bool _isSignOffVisible;

        [ImportingConstructor]
        public NonConformanceBulkPackFailViewModel(ICrossModuleDataService crossModuleDataService)
        {
            _crossModuleDataService = crossModuleDataService;
            _selectReasonCommand = new DelegateCommand(SelectReason);
            _reasonScanCommand = new DelegateCommand(DispatchGetReasonRequest);

            ReasonCodeValidated = new InteractionRequest<Notification>();

            _selectReasonRequest = new InteractionRequest<Confirmation>();
            _selectPackItemRequest = new InteractionRequest<Confirmation>();

            // The guard depends on the loaded pack items. GetPackItems raises CanExecuteChanged
            // after filling the list, so the command re-evaluates once the pack response arrives.
            _packItemsCommand = new DelegateCommand(ShowPackItems, CanShowPackItems);

            _clearcommand = new DelegateCommand<string>(ClearSelection);
        }


        public ICommand DoReasonScan
        {
            get { return _reasonScanCommand; }
        }
        public ICommand SelectReasonCommand
        {
            get { return _selectReasonCommand; }
        }

        public ICommand PackItemsCommand
        {
            get { return _packItemsCommand; }
        }

        public ICommand ClearSelectionCommand
        {
            get { return _clearcommand; }
        }

        public InteractionRequest<Notification> ReasonCodeValidated { get; private set; }

        public IInteractionRequest SelectReasonRequest
        {
            get { return _selectReasonRequest; }
        }

        public IInteractionRequest SelectPackItemRequest
        {
            get { return _selectPackItemRequest; }
        }

        /// <summary>
        /// Raising the counter property as well keeps the "n / 500" text in step with each edit.
        /// </summary>
        public string ReasonDetails
        {
            get { return Model.ReasonDetails; }
            set
            {
                if (Model.ReasonDetails != value)
                {
                    Model.ReasonDetails = value;
                    RaisePropertyChanged(() => ReasonDetails);
                    RaisePropertyChanged(() => ReasonDetailsWordCount);
                }
            }
        }

        public decimal ReasonDetailsMaxLength
        {
            get { return _reasonDetailsMaxLength; }
        }

        /// <summary>
        /// Counts characters, not words. For example, 12 characters of details gives "12 / 500".
        /// </summary>
        public string ReasonDetailsWordCount
        {
            get { return GetWordCount(ReasonDetails, ReasonDetailsMaxLength); }
        }

        public string RootCauseDetails
        {
            get { return Model.RootCauseDetails; }
            set
            {
                if (Model.RootCauseDetails != value)
                {
                    Model.RootCauseDetails = value;
                    RaisePropertyChanged(() => RootCauseDetails);
                    RaisePropertyChanged(() => RootCauseDetailsWordCount);
                }
            }
        }

        public decimal RootCauseDetailsMaxLength
        {
            get { return _rootCauseDetailsMaxLength; }
        }

        public string RootCauseDetailsWordCount
        {
            get { return GetWordCount(RootCauseDetails, RootCauseDetailsMaxLength); }
        }

        public Guid? AccountableOperatorId
        {
            get
            {
                return Model.AccountableOperatorId;
            }
            set
            {
                if (Model.AccountableOperatorId != value)
                {
                    Model.AccountableOperatorId = value;
                    RaisePropertyChanged(() => AccountableOperatorId);
                }
            }
        }

        public Guid? RootCauseId
        {
            get
            {
                return Model.RootCauseId;
            }
            set
            {
                if (Model.RootCauseId != value)
                {
                    Model.RootCauseId = value;
                    RaisePropertyChanged(() => RootCauseId);
                }
            }
        }

        public Guid? ActionStatusId
        {
            get
            {
                return Model.ActionStatusId;
            }
            set
            {
                if (Model.ActionStatusId != value)
                {
                    Model.ActionStatusId = value;
                    RaisePropertyChanged(() => ActionStatusId);
                }
            }
        }

        public string ReasonCode
        {
            get { return _reasonCode; }
            set
            {
                if (_reasonCode != value)
                {
                    _reasonCode = value;
                    RaisePropertyChanged(() => ReasonCode);
                }
            }
        }

        public string ReasonResult
        {
            get { return _reasonResult; }
            set
            {
                if (_reasonResult != value)
                {
                    _reasonResult = value;
                    RaisePropertyChanged(() => ReasonResult);
                }
            }
        }

        public ScanStatusEnum? ReasonStatus
        {
            get { return _reasonStatus; }
            set
            {
                if (_reasonStatus != value)
                {
                    _reasonStatus = value;
                    RaisePropertyChanged(() => ReasonStatus);
                }
            }
        }


        public bool IsReasonFocused
        {
            get
            {
                return _isReasonFocused;
            }
            set
            {
                if (_isReasonFocused != value)
                {
                    _isReasonFocused = value;
                }
            }
        }

        public bool IsSignOffVisible
        {
            get
            {
                return _isSignOffVisible;
            }
            set
            {
                if (_isSignOffVisible != value)
                {
                    _isSignOffVisible = value;
                    RaisePropertyChanged(() => IsSignOffVisible);
                }
            }
        }

        public bool IsSignOff
        {
            get { return Model.IsSignOff; }
            set
            {
                if (Model.IsSignOff != value)
                {
                    Model.IsSignOff = value;
                    RaisePropertyChanged(() => IsSignOff);
                }
            }
        }

        public string SignOffComment
        {
            get { return Model.SignOffComment; }
            set
            {
                if (Model.SignOffComment != value)
                {
                    Model.SignOffComment = value;
                    RaisePropertyChanged(() => SignOffComment);
                    RaisePropertyChanged(() => SignOffCommentWordCount);
                }
            }
        }

        public decimal SignOffCommentMaxLength
        {
            get { return _signOffCommentMaxLength; }
        }



        public string SignOffCommentWordCount
        {
            get { return GetWordCount(SignOffComment, SignOffCommentMaxLength); }
        }

        /// <summary>
        /// Read-only. Its notification is raised in OnNavigatedToView after the model has been
        /// replaced from the region context.
        /// </summary>
        public bool IsFailAll
        {
            get { return Model.FailAll; }
        }
        /// <summary>
        /// Returns an empty string until the pack response arrives. GetPackDetails then raises
        /// notifications for all three pack properties.
        /// </summary>
        public string PackDescription
        {
            get
            {
                if (_pack == null)
                    return string.Empty;

                return _pack.Description;
            }
        }

        public string PackUniqueCode
        {
            get
            {
                if (_pack == null)
                    return string.Empty;

                return _pack.UniqueCode;
            }
        }

        public string PackUserCode
        {
            get
            {
                if (_pack == null)
                    return string.Empty;

                return _pack.UserCode;
            }
        }

        public ObservableCollection<ForeignKeyItem> OperatorList
        {
            get
            {
                return _operatorList;
            }
            set
            {
                if (_operatorList != value)
                {
                    _operatorList = value;
                    RaisePropertyChanged(() => OperatorList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> RootCauseList
        {
            get
            {
                return _rootCauseList;
            }
            set
            {
                if (_rootCauseList != value)
                {
                    _rootCauseList = value;
                    RaisePropertyChanged(() => RootCauseList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ActionStatusList
        {
            get
            {
                return _actionStatusList;
            }
            set
            {
                if (_actionStatusList != value)
                {
                    _actionStatusList = value;
                    RaisePropertyChanged(() => ActionStatusList);
                }
            }
        }
        public ObservableCollection<ForeignKeyItem> ReasonList
        {
            get
            {
                return _reasonList;
            }

            set
            {
                if (_reasonList != value)
                {
                    _reasonList = value;
                    RaisePropertyChanged(() => ReasonList);
                }
            }
        }

        /// <summary>
        /// Blank or whitespace codes send nothing. The code is upper-cased before sending, so
        /// "ab12" goes out as "AB12", tagged with the active module.
        /// </summary>
        private void DispatchGetReasonRequest()
        {
            IsReasonFocused = true;

            if (!string.IsNullOrWhiteSpace(ReasonCode))
            {
                var scannedCode = ReasonCode.ToUpper();

                DataService.DispatchRequest<ScanReasonForNonConformanceRequest, ScannedNonConformanceReasonResponse>(new ScanReasonForNonConformanceRequest
                {
                    ScannedCode = scannedCode,
                    Module = AuthorizationService.ActiveModule.Value
                }, response => OnReasonCodeScanned(response.ScanReasonResult));
            }
        }

        /// <summary>
        /// Writes the backing fields directly and raises all three notifications at the end. On a
        /// non-success status, the model's reason id is left unchanged, so CanSave keeps its
        /// earlier result.
        /// </summary>
        private void OnReasonCodeScanned(ScanNonConformanceReasonResultDTO result)
        {
            _reasonResult = result.Information;
            _reasonStatus = result.Status;

            if (result.Status == ScanStatusEnum.Success && Model != null)
            {
                Model.NonConformanceReasonId = result.NonConformanceReason.Id;
                // ReasonCode is replaced by the server's unique code. The box then shows the
                // canonical code rather than what was typed.
                Model.ReasonUniqueCode = _reasonCode = result.NonConformanceReason.UniqueCode;
            }

            RaisePropertyChanged(() => ReasonResult);
            RaisePropertyChanged(() => ReasonStatus);
            RaisePropertyChanged(() => ReasonCode);
        }

        /// <summary>
        /// Opens the reason picker with the loaded reason list. The callback casts the returned
        /// content to a Guid, then fetches the full reason so the code and description shown match
        /// the choice.
        /// </summary>
        private void SelectReason()
        {
            _selectReasonRequest.Raise(
                new Confirmation
                {
                    Title = "Select Non Conformance Reason",
                    Content = new ReasonSelection
                    {
                        Reasons = _reasonList
                    }
                }, (confirmation) =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        Model.NonConformanceReasonId = (Guid)confirmation.Content;
                        DispatchGetReasonById();
                    }
                });
        }


        /// <summary>
        /// Payload handed to the selection dialog. The callback reads the chosen id from
        /// confirmation.Content rather than from SelectedReason.
        /// </summary>
        public sealed class ReasonSelection
        {
            public IEnumerable<ForeignKeyItem> Reasons { get; set; }

            public Guid SelectedReason { get; set; }
        }

        private void DispatchGetReasonById()
        {
            IsReasonFocused = true;

            // Guid.Empty means no reason was chosen, so no request is sent.
            if (Model.NonConformanceReasonId != Guid.Empty)
            {
                DataService.DispatchRequest<GetNonConformanceReasonRequest, NonConformanceReasonResponse>(new GetNonConformanceReasonRequest { EntityId = Model.NonConformanceReasonId }, response => OnReasonCodeSelected(response.Entity));
            }
        }

        /// <summary>
        /// The reason's description is used as the result text. The status is cleared because no
        /// scan took place, and the unique code goes to both the model and ReasonCode.
        /// </summary>
        private void OnReasonCodeSelected(NonConformanceReasonFullDTO entity)
        {
            _reasonResult = entity.Description;
            ReasonStatus = null;

            if (Model != null)
            {
                Model.ReasonUniqueCode = _reasonCode = entity.UniqueCode;
            }

            RaisePropertyChanged(() => ReasonResult);
            RaisePropertyChanged(() => ReasonCode);
        }

        /// <summary>
        /// A null text counts as zero, giving "0 / 500".
        /// </summary>
        private string GetWordCount(string modelProperty, decimal maxLengthProperty)
        {
            return (modelProperty ?? string.Empty).Length + " / " + maxLengthProperty;
        }

        /// <summary>
        /// True only for a single-pack fail (PackId set, not fail-all) that has at least one GIAI
        /// item loaded. The list must already exist, which InitViewData ensures by creating it.
        /// </summary>
        private bool CanShowPackItems()
        {
            if (!Model.FailAll /* Cannot open pack items when fail all is selected */)
            {
                if (Model.PackId.HasValue /* only available on pack fail */
                    && _availablePackItems.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Repeats the guard because the command can also be invoked directly. A confirmed dialog
        /// replaces the whole list with the returned content, while a cancel keeps the previous
        /// selection.
        /// </summary>
        private void ShowPackItems()
        {
            if (CanShowPackItems())
            {
                _selectPackItemRequest.Raise(
                new Confirmation
                {
                    Title = "Select Non Conformance Item Contents",
                    Content = _availablePackItems
                },
                (confirmation) =>
                {
                    if (confirmation.Confirmed)
                    {
                        _availablePackItems = (List<NonConformancePackItemDTO>)confirmation.Content;
                    }
                });
            }
        }

        /// <summary>
        /// Needs Model.PackId to have a value. OnNavigatedToView calls it only when PackId is set
        /// and fail-all is off.
        /// </summary>
        public void GetPackDetails()
        {
            DataService.DispatchRequest<GetPackHeaderWithContentsRequest, PackHeaderWithContentsResponse>(new GetPackHeaderWithContentsRequest { EntityId = Model.PackId.Value }, response =>
            {
                // The pack is stored before the item list is rebuilt and before the display
                // properties are notified.
                _pack = response.Entity;
                GetPackItems(response.PackItems.ToList());

                RaisePropertyChanged(() => PackDescription);
                RaisePropertyChanged(() => PackUserCode);
                RaisePropertyChanged(() => PackUniqueCode);
            });
        }

        /// <summary>
        /// Rebuilds the list in place from the response. Only GIAI lines are kept, each starting
        /// unselected, so any earlier selection is lost on reload.
        /// </summary>
        private void GetPackItems(List<PackItemHeaderDTO> packItems)
        {
            if (_availablePackItems == null)
            {
                _availablePackItems = new List<NonConformancePackItemDTO>();
            }

            _availablePackItems.Clear();

            foreach (var packItem in packItems)
            {
                if (packItem.LineType == PackItemLineTypeEnum.GIAI)
                {
                    _availablePackItems.Add(new NonConformancePackItemDTO
                    {
                        IsSelected = false,
                        PackItemGIAI = packItem.GIAI,
                        PackItemQuantity = packItem.Quantity,
                        StockId = packItem.StockId,
                        StockDescription = packItem.StockDescription,
                        StockUniqueCode = packItem.StockCode
                    });
                }
            }

            _packItemsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The parameter names the field to clear. Only "AccountableOperatorId" is handled, and any
        /// other value does nothing.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "AccountableOperatorId")
            {
                AccountableOperatorId = null;
            }
        }

        /// <summary>
        /// Resets the scan state and pack items, then starts four lookup loads. Each list is sorted
        /// by description and assigned in its callback, so bound controls update whenever that
        /// response arrives.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            ReasonCode = null;
            ReasonResult = null;
            ReasonStatus = null;
            _availablePackItems = new List<NonConformancePackItemDTO>();

            _crossModuleDataService.GetNonConformanceModuleReasons(list =>
            ReasonList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(l => l.Description))
            );

            _crossModuleDataService.GetAllRootCauses(list =>
            RootCauseList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(l => l.Description))
            );

            _crossModuleDataService.GetAllNCActionStatuses(list =>
            ActionStatusList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(l => l.Description))
            );


            _crossModuleDataService.GetAllOperators(list =>
            OperatorList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(l => l.Description))
            );
        }

        /// <summary>
        /// Sets the default bulk title and clears the save flag first. It reads whether sign-off
        /// fields are shown, then takes the model from the region context after the base navigation
        /// has run.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Bulk add non-conformance";
            _isSave = false;
            IsSignOffVisible = SettingService.GetBooleanSetting(SettingEnum.NonConformanceIsSignOffEnabled);

            base.OnNavigatedToView(navigationContext, callback);

            Model = navigationContext.NavigationService.Region.Context as NonConformanceBulkPackFailDTO;

            // A model naming a pack without fail-all is a single-pack non-conformance. It gets the
            // singular title and its pack details are loaded.
            if (Model.PackId.HasValue && !Model.FailAll)
            {
                Title = "Add non-conformance";
                GetPackDetails();
            }

            RaisePropertyChanged(() => IsFailAll);
        }

        /// <summary>
        /// Marks the session active while this view is shown.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SessionIsActive);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SessionNotActive);
            // Tells the caller whether a save succeeded before the base deactivation runs. It is
            // false if the user left without saving.
            EventAggregator.GetEvent<Events.PackNonConformanceForFailEvent>().Publish(_isSave);
            base.OnViewDeactivated();
        }

        protected override void CreateDefaultModel()
        {
            Model = new NonConformanceBulkPackFailDTO();
        }

        /// <summary>
        /// Saving needs a resolved reason id and the ManageNonConformance permission.
        /// </summary>
        public override bool CanSave()
        {
            return Model.NonConformanceReasonId != Guid.Empty
                && AuthorizationService.HasPermission(PermissionEnum.ManageNonConformance);
        }

        protected override void DispatchSaveRequest(Action<NonConformanceBulkPackFailDTO> onSaved)
        {
            // Only entries ticked in the item dialog are sent. For fail-all models the list stays
            // empty, so the sent list is empty too.
            if (_availablePackItems != null)
            {
                Model.PackItemList = (from x in _availablePackItems where x.IsSelected == true select x).ToList<NonConformancePackItemDTO>();
            }
            DataService.DispatchRequest<SaveNonConformancePackFailRequest, NonConformancePackFaiResponse>(new SaveNonConformancePackFailRequest { Entity = Model },
            response =>
            {
                // On a failed response nothing changes, so the view stays open and the save flag
                // stays false.
                if (response.IsSuccess)
                {
                    _isSave = true;
                    GoBack();
                }
            });
        }
    }
}
