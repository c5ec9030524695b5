/*
 * The view model backs an add/edit screen for a despatch trolley, and most of its properties read
 * and write straight through to a TrolleyFullDTO Model, raising a change notification only when
 * the value differs. Adding builds a default model around the user's default site. Editing fetches
 * the trolley by id and, when site updates are permitted, also loads the site locations. Transfer
 * points load as an async init action sorted by description. Associated transfer points are picked
 * in a multi-select confirmation raised through SelectedItemRequest, and saving validates the
 * model with a TrolleyValidator before sending it in a save request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;
using FluentValidation;
using FluentValidation.Results;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false makes Prism drop the view from its region once it is navigated away from,
    /// so each visit to the screen works on a fresh instance and model.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IDespatchTrolleyAddEditViewModel))]
    public class DespatchTrolleyAddEditViewModel : AddEditRecordViewModel<TrolleyFullDTO>, IDespatchTrolleyAddEditViewModel
    {
        private DelegateCommand _selectTransferPointCommand;
        private ObservableCollection<ForeignKeyItem> _transferPoints;
        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation> _selectedItemRequest;
        private ObservableCollection<ForeignKeyItem> _siteLocationList;
        /// <summary>
        /// Read once in the constructor, so a later change to the system setting does not alter an
        /// already open screen.
        /// </summary>
        private bool _isLongDescription;

        [ImportingConstructor]
        public DespatchTrolleyAddEditViewModel(ISettingsManagementDataService settingsManDataService, ISettingsService _settingsService, ITrolleyDescriptionValidator trolleyDescriptionValidator
                                             , ITrolleyAlternativeCodeValidator trolleyAlternativeCodeValidator, ITrolleyDescriptionLengthValidator trolleyDescriptionLengthValidator
                                             , ITrolleyUniqueDisplayNameValidator trolleyUniqueDisplayNameValidator)
        {
            _settingsManDataService = settingsManDataService;
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.TrolleyDescriptionAsLongAsMoveStationDescription);

            // The validator is composed from the four injected rule validators, and the Validate
            // override at the end of the class runs it.
            Validator = new TrolleyValidator(trolleyDescriptionValidator, trolleyAlternativeCodeValidator, trolleyDescriptionLengthValidator, trolleyUniqueDisplayNameValidator);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectedItemRequest = new InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation>();
        }

        public ICommand SelectTransferPointCommand => _selectTransferPointCommand;

        /// <summary>
        /// Either permission is enough to allow updates.
        /// </summary>
        public bool IsUpdateAllowed => AuthorizationService.HasPermission(PermissionEnum.InsertOrUpdateDespatchTrolley) || AuthorizationService.HasPermission(PermissionEnum.UpsertDespatchMoveLocation);

        /// <summary>
        /// All three conditions must hold. When adding, IsEditing is false, so site changes are
        /// never offered for a new trolley.
        /// </summary>
        public bool IsUpdateSiteAllowed => IsEditing && SettingService.GetSystemSetting<bool>(SystemSettingEnum.LoggedInSiteMasterFileUpdateEnabled) && AuthorizationService.HasPermission(PermissionEnum.UpdateSiteDespatchTrolley);

        public bool IsTrolleyEmpty => Model.Status == TrackedEntityStatusEnum.Empty;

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

        /// <summary>
        /// For example, with the long-description setting on, the limit is 100 characters;
        /// otherwise it is 20.
        /// </summary>
        public int MaxDescriptionLength => _isLongDescription ? 100 : 20;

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

        /// <summary>
        /// This property and IsTransferPointNotPreSet are two views of one model flag. Each setter
        /// raises notifications for both, so controls bound to either side stay in step.
        /// </summary>
        public bool IsTransferPointPreSet
        {
            get => Model.IsTransferPointPreSet;
            set
            {
                if (Model.IsTransferPointPreSet != value)
                {
                    Model.IsTransferPointPreSet = value;
                    RaisePropertyChanged(() => IsTransferPointPreSet);
                    RaisePropertyChanged(() => IsTransferPointNotPreSet);
                }
            }
        }

        public bool IsTransferPointNotPreSet
        {
            get => !Model.IsTransferPointPreSet;
            set
            {
                // The flag is the inverse of this property, so equality means the requested value
                // differs from the current one. For example, if the flag is true and the property
                // is set to true, the flag becomes false. Clearing runs on a change in either
                // direction through this setter, but not when IsTransferPointPreSet is set
                // directly.
                if (Model.IsTransferPointPreSet == value)
                {
                    Model.IsTransferPointPreSet = !value;
                    RaisePropertyChanged(() => IsTransferPointPreSet);
                    RaisePropertyChanged(() => IsTransferPointNotPreSet);
                    ClearPreSetTransferPoint();
                }
            }
        }

        public int NoOfActiveSessions
        {
            get { return Model.NoOfActiveSessions; }
            set
            {
                if (Model.NoOfActiveSessions != value)
                {
                    Model.NoOfActiveSessions = value;
                    RaisePropertyChanged(() => NoOfActiveSessions);
                }
            }
        }

        public decimal? TrolleyWeight
        {
            get { return Model.TrolleyWeight; }
            set
            {
                if (Model.TrolleyWeight != value)
                {
                    Model.TrolleyWeight = value;
                    RaisePropertyChanged(() => TrolleyWeight);
                }
            }
        }

        public decimal? MaximumWeight
        {
            get { return Model.MaximumWeight; }
            set
            {
                if (Model.MaximumWeight != value)
                {
                    Model.MaximumWeight = value;
                    RaisePropertyChanged(() => MaximumWeight);
                }
            }
        }

        public string AltCode
        {
            get { return Model.AltCode; }
            set
            {
                if (Model.AltCode != value)
                {
                    Model.AltCode = value;
                    RaisePropertyChanged(() => AltCode);
                }
            }
        }

        public Guid OwnerSiteId
        {
            get { return Model.OwnerSiteId; }
            set
            {
                if (Model.OwnerSiteId != value)
                {
                    Model.OwnerSiteId = value;
                    RaisePropertyChanged(() => OwnerSiteId);
                }
            }
        }

        /// <summary>
        /// Filled by the async init action in InitViewData, and ShowTransferPoint builds its
        /// selection list from it.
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

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get { return _siteLocationList; }
            set
            {
                if(_siteLocationList != value)
                {
                    _siteLocationList = value;
                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest => _selectedItemRequest;

        /// <summary>
        /// A primary transfer point must be chosen first. The list offers every other transfer
        /// point, and those already in the model's associated list start ticked.
        /// </summary>
        private void ShowTransferPoint()
        {
            if (Model.TransferPointId == null)
            {
                RaiseNotificationRequest("Select Primary Transfer Point", "Please select the Primary Transfer Point first");
                return;
            }

            var list = new List<SelectedItemViewModel>();

            foreach (var x in _transferPoints)
            {
                if (Model.TransferPointId != x.Id)
                {
                    var selected = new SelectedItemViewModel(x);

                    if (Model != null && Model.AssociatedTransferPoints != null && Model.AssociatedTransferPoints.Contains(x))
                        selected.IsSelected = true;

                    list.Add(selected);
                }
            }


            // What happens next depends on the user confirming the dialog; see ShowMultiSelect.
            ShowMultiSelect(list, "Select Associated Transfer Points");

        }

        /// <summary>
        /// The view bound to SelectedItemRequest receives the list as the confirmation content. The
        /// model is only updated when the user confirms, so cancelling leaves the existing
        /// associations untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    UpdateTransferPointList((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// The associated list is replaced rather than merged: it is rebuilt from the ticked
        /// entries alone. For example, if three points are shown and two are ticked, the model ends
        /// up with exactly those two. A null response changes nothing.
        /// </summary>
        private void UpdateTransferPointList(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Model.AssociatedTransferPoints = new List<ForeignKeyItem>();

                foreach (var t in response)
                {
                    if (t.IsSelected)
                    {
                        Model.AssociatedTransferPoints.Add(new ForeignKeyItem(t.Id, t.Description, true));
                    }
                }

                // IsTransferPointSelected is computed from the model, so it has to be re-announced
                // after the list changes.
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get { return Model.AssociatedTransferPoints != null && Model.AssociatedTransferPoints.Count > 0; }
        }

        /// <summary>
        /// Resets both the primary point and the associations. Model.TransferPointId is written
        /// directly, skipping the property setter, which is why TransferPointId is raised
        /// explicitly here.
        /// </summary>
        private void ClearPreSetTransferPoint()
        {
            Model.TransferPointId = null;
            Model.AssociatedTransferPoints = new List<ForeignKeyItem>();
            RaisePropertyChanged(() => IsTransferPointSelected);
            RaisePropertyChanged(() => TransferPointId);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Despatch Trolley";
        }

        /// <summary>
        /// The owner, original owner and current site all start as the user's default site. The
        /// associated list starts empty rather than null.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new TrolleyFullDTO
            {
                IsActive = true,
                Status = TrackedEntityStatusEnum.Empty,
                OwnerSiteId = AuthorizationService.DefaultSiteLocationId,
                OriginalOwnerSiteId = AuthorizationService.DefaultSiteLocationId,
                CurrentSiteId = AuthorizationService.DefaultSiteLocationId,
                AssociatedTransferPoints = new List<ForeignKeyItem>()
            };
        }

        /// <summary>
        /// The trolley arrives asynchronously. Model is assigned and the base callback runs only
        /// inside the response handler.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Despatch Trolley";
            DataService.DispatchRequest<GetTrolleyRequest, TrolleyResponse>(new GetTrolleyRequest { EntityId = id }, response =>
            {
                Model = response.Entity;
                callback();
            });

            // Called straight after the fetch is dispatched, without waiting for it. Its
            // permission check reads IsEditing, so the site list is loaded only if that is already
            // true at this point.
            InitSiteLocationCollection();
        }

        /// <summary>
        /// Site locations are requested only for users who may change the trolley's site. Otherwise
        /// SiteLocationList keeps its previous value.
        /// </summary>
        private void InitSiteLocationCollection()
        {
                if (IsUpdateSiteAllowed)
                {
                DataService.DispatchRequest<GetAllSiteLocationRequest, SiteLocationListResponse>(new GetAllSiteLocationRequest(), response => SiteLocationList = new ObservableCollection<ForeignKeyItem>(response.Entities));
                }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Transfer points are sorted by Description before being wrapped for binding, so the
            // multi-select dialog shows them in that order.
            AddAsyncInitAction<IList<ForeignKeyItem>>(_settingsManDataService.GetTransferPoints, list =>
                TransferPoints = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)));
        }

        /// <summary>
        /// Adding checks InsertOrUpdateDespatchTrolley; editing accepts it or
        /// UpsertDespatchMoveLocation, as IsUpdateAllowed does.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            // For example, when editing as a user who holds both permissions, this returns
            // UpsertDespatchMoveLocation. When editing without it, the method falls back to
            // InsertOrUpdateDespatchTrolley.
            return IsEditing && AuthorizationService.HasPermission(PermissionEnum.UpsertDespatchMoveLocation)
                ? PermissionEnum.UpsertDespatchMoveLocation : PermissionEnum.InsertOrUpdateDespatchTrolley;
        }

        protected override void DispatchSaveRequest(Action<TrolleyFullDTO> onSaved)
        {
            // The whole current model is sent, and the entity returned in the response is what is
            // handed to onSaved.
            DataService.DispatchRequest<SaveTrolleyRequest, TrolleyResponse>(new SaveTrolleyRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        protected override ValidationResult Validate()
        {
            // Validation runs against Model with no context object. The Structural level is passed
            // by name as a string.
            return Validator.Validate(Model, null, ValidationLevel.Structural.ToString());
        }
    }
}
