/*
 * Edits the extra process recorded against one pack, which is loaded by id when the view is opened
 * for editing. Initialisation fetches the extra-process lookup list asynchronously and preselects
 * its default entry. Depending on a user setting, the choice is either a single
 * ExtraProcessActionId or a set of ids picked in a multi-select dialog raised through an
 * interaction request. A confirmed reply from that dialog is written into ExtraProcessIds, and
 * CanSave checks whichever mode applies. Saving sends the model together with the active module
 * and its description, under the extra-process edit permission.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackExtraProcessViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackExtraProcessViewModel : AddEditRecordViewModel<PackExtraProcessDTO>
        , IPackExtraProcessViewModel
    {

        /// <summary>
        /// Null until PopulateExtraProcessActions replaces it with a new collection built from the
        /// lookup result.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _extraProcessActions;
        private readonly ILookupsDataService _lookupDataService;

        /// <summary>
        /// Wraps an empty handler, so executing it changes no state.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        private DelegateCommand _selectExtraProcessCommand;

        /// <summary>
        /// Records which list the open dialog was built for. It is set before the dialog is raised
        /// and read by HandleMultiSelectResponse when the reply comes back.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        private int _commentMaxLength = 250;

        [ImportingConstructor]
        public PackExtraProcessViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            _selectExtraProcessCommand = new DelegateCommand(ShowExtraProcess);
            _selectedItemRequest = new InteractionRequest<Confirmation>();

            Validator = new PackExtraProcessValidator();
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        public ICommand SelectExtraProcessCommand
        {
            get { return _selectExtraProcessCommand; }
        }

        /// <summary>
        /// Read from settings on every get, so CanSave, the edit load and the binding see the
        /// current value rather than one cached at construction.
        /// </summary>
        public bool ShowMultiSelectOption
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.ShowPackMultiselectOptions); }
        }

        /// <summary>
        /// Description, UniqueCode, UserCode and GIAI have no setters; OnNavigateToViewForEditing
        /// raises their change notifications by hand after replacing Model.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        public string UserCode
        {
            get { return Model.UserCode; }
        }

        public string GIAI
        {
            get { return Model.GIAI; }
        }

        public Guid ExtraProcessActionId
        {
            get { return Model.ExtraProcessActionId; }
            set
            {
                // A notification is raised only when the id actually changes, so assigning the
                // default in PopulateExtraProcessActions is silent if it is already selected.
                if (Model.ExtraProcessActionId != value)
                {
                    Model.ExtraProcessActionId = value;
                    RaisePropertyChanged(() => ExtraProcessActionId);
                }
            }
        }

        public string Comment
        {
            get { return Model.Comment; }
            set
            {
                if (Model.Comment != value)
                {
                    Model.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        public int CommentMaxLength
        {
            get { return _commentMaxLength; }
        }

        public ObservableCollection<LookupHeaderDTO> ExtraProcessActions
        {
            get { return _extraProcessActions; }
            set
            {
                if (_extraProcessActions != value)
                {
                    _extraProcessActions = value;
                    RaisePropertyChanged(() => ExtraProcessActions);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Only a confirmed reply is applied; cancelling leaves ExtraProcessIds unchanged. The
        /// reply's Content is cast back to List&lt;SelectedItemViewModel&gt;, so it must keep that
        /// type.
        /// </summary>
        void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation {Title = title, Content = content},
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // ExtraProcess is the only case, so a reply under any other value is ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ExtraProcess:
                    UpdateExtraProcessModel(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset the id list is dropped whatever it holds. A missing Model leaves
        /// everything untouched.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Model == null)
                return;

            if (fullReset)
            {
                Model.ExtraProcessIds = null;
                return;
            }

            //Reset any of the collections in the model that have no ids to a null value.This ensures they don't get sent to the server
            if (Model.ExtraProcessIds != null && Model.ExtraProcessIds.Count == 0) Model.ExtraProcessIds = null;
        }

        /// <summary>
        /// Shows no dialog until ExtraProcessActions has been populated.
        /// </summary>
        private void ShowExtraProcess()
        {
            // The mode is recorded before the null check, so it is set even when no dialog
            // appears.
            _selectedItemEnum = MultiSelectEnum.ExtraProcess;
            var docsFrom = new List<SelectedItemViewModel>();

            if (_extraProcessActions == null) return;
            foreach (LookupHeaderDTO extraProcessActions in _extraProcessActions)
            {
                docsFrom.Add(new SelectedItemViewModel(extraProcessActions));
            }

            // Pre-ticks ids already chosen, so reopening shows the earlier selection. With
            // ExtraProcessIds {A} and lookups A and B, A starts ticked and B does not.
            if (Model != null && Model.ExtraProcessIds != null)
            {
                foreach (var destination in docsFrom.Where(x => Model.ExtraProcessIds.Contains(x.Id)))
                {
                    destination.IsSelected = true;
                }
            }

            ShowMultiSelect(docsFrom, "Select Extra Process");
        }

        private void UpdateExtraProcessModel(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ticked ids, in lookup order. Unticking
                // everything gives an empty list, which IsExtraProcessSelected treats as no
                // selection. Its notification is raised here because that property is computed and
                // has no setter.
                Model.ExtraProcessIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsExtraProcessSelected);
            }
        }

        public bool IsExtraProcessSelected
        {
            get { return Model.ExtraProcessIds != null && Model.ExtraProcessIds.Count > 0; }
        }


        private void DoNothing()
        {
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackExtraProcessDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The lookup call is passed false and a callback; its result is handed to
            // PopulateExtraProcessActions.
            AddAsyncInitAction(callback => _lookupDataService.GetAllPackExtraProcessActions(callback, false), PopulateExtraProcessActions);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Item Extra Process";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest(new GetPackForExtraProcessRequest { EntityId = id},

                (PackExtraProcessResponse response) =>
                {
                    Model = response.Entity;
                    RaisePropertyChanged(() => Description);
                    RaisePropertyChanged(() => UniqueCode);
                    RaisePropertyChanged(() => UserCode);
                    RaisePropertyChanged(() => GIAI);

                    // Model is set only after the response, so the multi-select flag is copied
                    // onto each freshly loaded entity.
                    if (Model != null)
                        Model.IsExtraProcessMultiSelect = ShowMultiSelectOption;

                    // The callback runs last, after the model and its notifications are in place.
                    callback();
                });

        }

        public override bool CanSave()
        {
            // Single-select mode needs a non-empty action id; multi-select mode needs at least one
            // ticked id. With the setting on and ExtraProcessIds null, saving is refused even if
            // ExtraProcessActionId is set.
            if (ShowMultiSelectOption == false)
            {
                return Model.ExtraProcessActionId != Guid.Empty;

            }

            return IsExtraProcessSelected;
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PackExtraProcessEdit;
        }

        protected override void DispatchSaveRequest(Action<PackExtraProcessDTO> onSaved)
        {
            // onSaved receives the entity returned in the response, not the local Model.
            DataService.DispatchRequest(new SavePackExtraProcessRequest
            { Entity = Model, Module = AuthorizationService.ActiveModule, ModuleDescription = AuthorizationService.ActiveModuleDescription },
                (PackExtraProcessResponse response) => onSaved(response.Entity));
        }

        void PopulateExtraProcessActions(IList<LookupHeaderDTO> list)
        {
            // A new collection replaces any earlier one and raises ExtraProcessActions. The first
            // entry flagged IsDefault becomes the selected action; with none flagged, the
            // selection is left as it is.
            ExtraProcessActions = new ObservableCollection<LookupHeaderDTO>(list);

            var defaultAction = list.FirstOrDefault(pi => pi.IsDefault);

            if (defaultAction != null)
            {
                ExtraProcessActionId = defaultAction.Id;
            }

            
        }

        /// <summary>
        /// Identifies which list a multi-select reply belongs to; ExtraProcess is its only member.
        /// </summary>
        private enum MultiSelectEnum
        {
            ExtraProcess = 0
        }
    }

}
