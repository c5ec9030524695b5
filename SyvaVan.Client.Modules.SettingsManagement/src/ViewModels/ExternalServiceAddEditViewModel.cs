/*
 * Edits a single external service record: its name, identifier code, file-name flags, checklist
 * style and site locations. On navigation it first reads from the region context the site
 * locations already held by other services, then hands over to the base flow. That flow either
 * builds a default model for adding or loads the record by id for editing. InitViewData fetches
 * checklist styles and processing site locations, each sorted by description. The site command
 * offers the loaded locations minus the excluded ones in a multi-select dialog, and a confirmed
 * answer replaces Model.SiteLocations. Saving sends the whole Model and hands the returned entity
 * to the save callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IExternalServiceAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ExternalServiceAddEditViewModel :
        AddEditRecordViewModel<ExternalServiceFullDTO>, IExternalServiceAddEditViewModel
    {
        #region Private Members

        /// <summary>
        /// Source of the DR checklist list that fills ChecklistStyles.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsDataService;
        /// <summary>
        /// Source of the processing site locations offered in the multi-select dialog.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;

        private readonly DelegateCommand _generateCodeCommand;
        private readonly DelegateCommand _selectSiteLocationCommand;

        /// <summary>
        /// Raised by ShowMultiSelect; its callback casts Confirmation.Content back to
        /// List&lt;SelectedItemViewModel&gt;, so whatever answers the request must return that
        /// type.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        private ObservableCollection<ReportHeaderDTO> _checklistStyles;
        /// <summary>
        /// Sites held by other services, taken from the region context in OnNavigatedToView;
        /// candidates are excluded with Contains, so matching relies on ForeignKeyItem equality.
        /// </summary>
        private IList<ForeignKeyItem> _existingSelectedSitesByOtherServices;
        /// <summary>
        /// Stays null until the lookup callback in InitViewData runs; ShowSiteLocations does
        /// nothing while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _siteLocations; //  for the multiselect combo

        #endregion Private Members

        #region Constructor

        [ImportingConstructor]
        public ExternalServiceAddEditViewModel(ISettingsManagementDataService settingsDataService,
            ILookupsDataService lookupsDataService,
            IExternalServiceNameValidator externalServiceNameValidator,
            IExternalServiceIdentifierCodeValidator externalServiceIdentifierCodeValidator)
        {
            _settingsDataService = settingsDataService;
            _lookupsDataService = lookupsDataService;

            _generateCodeCommand = new DelegateCommand(GenerateIdentifierCode);
            _selectSiteLocationCommand = new DelegateCommand(ShowSiteLocations);

            _selectedItemRequest = new InteractionRequest<Confirmation>();

            // Validation of name and identifier code is delegated to the two imported validators
            // through an ExternalServiceValidator.
            Validator = new ExternalServiceValidator(externalServiceNameValidator,
                externalServiceIdentifierCodeValidator);
        }

        #endregion Constructor

        #region Commands

        public ICommand GenerateCodeCommand
        {
            get { return _generateCodeCommand; }
        }

        public ICommand SelectSiteLocationCommand
        {
            get { return _selectSiteLocationCommand; }
        }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Read from AuthorizationService on every get; no change notification is raised for it.
        /// </summary>
        public bool IsMultisite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Like the properties below, this writes straight through to Model and raises
        /// PropertyChanged only when the value differs, so setting the same value again notifies
        /// nothing.
        /// </summary>
        public string Name
        {
            get { return Model.Name; }
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string IdentifierCode
        {
            get { return Model.IdentifierCode; }
            set
            {
                if (Model.IdentifierCode != value)
                {
                    Model.IdentifierCode = value;
                    RaisePropertyChanged(() => IdentifierCode);
                }
            }
        }

        public bool UserCodeInFileName
        {
            get { return Model.UserCodeInFileName; }
            set
            {
                if (Model.UserCodeInFileName != value)
                {
                    Model.UserCodeInFileName = value;
                    RaisePropertyChanged(() => UserCodeInFileName);
                }
            }
        }

        public bool GIAIInFileName
        {
            get { return Model.GIAIInFileName; }
            set
            {
                if (Model.GIAIInFileName != value)
                {
                    Model.GIAIInFileName = value;
                    RaisePropertyChanged(() => GIAIInFileName);
                }
            }
        }

        public bool IsDeleteOldFile
        {
            get { return Model.IsDeleteOldFile; }
            set
            {
                if (Model.IsDeleteOldFile != value)
                {
                    Model.IsDeleteOldFile = value;
                    RaisePropertyChanged(() => IsDeleteOldFile);
                }
            }
        }

        public string ChecklistStyle
        {
            get { return Model.ChecklistStyle; }
            set
            {
                if (Model.ChecklistStyle != value)
                {
                    Model.ChecklistStyle = value;
                    RaisePropertyChanged(() => ChecklistStyle);
                }
            }
        }

        /// <summary>
        /// InitViewData replaces this collection wholesale once the checklist lookup returns; the
        /// setter's notification lets the bound list refresh.
        /// </summary>
        public ObservableCollection<ReportHeaderDTO> ChecklistStyles
        {
            get { return _checklistStyles; }
            set
            {
                if (_checklistStyles != value)
                {
                    _checklistStyles = value;
                    RaisePropertyChanged(() => ChecklistStyles);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        #endregion Properties

        #region Actions

        private void ShowSiteLocations()
        {
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // Only locations not already held by another active service are offered; the exclusion
            // list comes from the region context set on navigation, so this assumes
            // OnNavigatedToView ran first. Nothing is shown until the lookup callback has filled the list.
            if (_siteLocations == null)
            {
                return;
            }

            // Each loaded location that no other service holds becomes one row. For example,
            // locations 1, 2 and 3 with location 2 held elsewhere give rows for 1 and 3.
            foreach (ForeignKeyItem item in _siteLocations)
            {
                if (!_existingSelectedSitesByOtherServices.Contains(item))
                {
                    SelectedItemViewModel vm = new SelectedItemViewModel(item);

                    // Rows already on the model start ticked; the null checks cover a model that
                    // is not yet loaded or has no sites.
                    if (Model != null && Model.SiteLocations != null && Model.SiteLocations.Contains(item))
                    {
                        vm.IsSelected = true;
                    }

                    content.Add(vm);
                }
            }

            // The list is empty when every location is excluded or none were loaded, and the user
            // then gets a notification instead of an empty dialog.
            if (content.Count > 0)
            {
                ShowMultiSelect(content, "Select Site Locations");
            }
            else
            {
                string message =
                    $"All site locations are currently allocated to other services.{Environment.NewLine}{Environment.NewLine}Please remove from other service before adding to this one";
                RaiseNotificationRequest("Site Locations", message);
            }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation()
                {
                    Title = title,
                    Content = content
                },
                (confirmation) =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Only a confirmed dialog changes the model; cancelling leaves the
                        // existing site locations untouched.
                        UpdateSelectedSites((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        private void UpdateSelectedSites(List<SelectedItemViewModel> response)
        {
            // The list is replaced rather than merged, so unticked sites drop out, and a null
            // response leaves the service with no sites.
            Model.SiteLocations = new List<ForeignKeyItem>();

            if (response != null)
            {
                foreach (var item in response)
                {
                    if (item.IsSelected)
                    {
                        Model.SiteLocations.Add(new ForeignKeyItem(item.Id, item.Description,true));
                    }
                }
            }
        }

        /// <summary>
        /// A null, empty or whitespace-only code (for example "  ") is replaced at once; any other
        /// code is replaced only after the user confirms.
        /// </summary>
        public void GenerateIdentifierCode()
        {
            if (string.IsNullOrWhiteSpace(IdentifierCode))
            {
                GenerateNewCode();
            }
            else
            {
                string message =
                    $"An identifier code already exists.{Environment.NewLine}{Environment.NewLine}Do you want to update this with a new one?";

                RaiseConfirmInteractionRequest("Identifier Code Already Exists", message,
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            GenerateNewCode();
                        }
                    });
            }
        }

        private void GenerateNewCode()
        {
            // Assigned through the property so the view is notified; Guid.ToString() gives the
            // 36-character hyphenated form.
            IdentifierCode = Guid.NewGuid().ToString();
        }

        #endregion Actions

        #region INavigationAware

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Captured before the base navigation runs, so the exclusion list is set for both
            // adding and editing.
            _existingSelectedSitesByOtherServices = 
                GetDataFromRegionContext<List<ForeignKeyItem>>();

            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion INavigationAware

        #region AddEditRecordViewModel

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add External Service";
        }

        /// <summary>
        /// Strings start empty rather than null so bound text fields and the whitespace check in
        /// GenerateIdentifierCode see an empty value; the two file-name flags keep their default of
        /// false.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            ExternalServiceFullDTO externalService = new ExternalServiceFullDTO();
            externalService.IsActive = true;
            externalService.Name = String.Empty;
            externalService.IdentifierCode = String.Empty;
            externalService.IsDeleteOldFile = false;

            Model = externalService;
        }        

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit External Service";

            // The loaded entity replaces Model outright, and callback is invoked only after the
            // response arrives.
            DataService.DispatchRequest(new GetExternalServiceRequest() { EntityId = id },
                (ExternalServiceResponse response) =>
                {
                    Model = response.Entity;
                    callback();
                });
        }        

        protected override void InitViewData()
        {
            base.InitViewData();

            // Checklist styles are registered as an async init action, while site locations below
            // are requested directly through the lookups service.
            AddAsyncInitAction(_settingsDataService.GetDRChecklists,
                (list) =>
                {
                    ChecklistStyles = new ObservableCollection<ReportHeaderDTO>(
                        list.OrderBy(x => x.Description));
                });            

            _lookupsDataService.GetAllProcessingSiteLocations((list) =>
             {
                 _siteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
             },
             false);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing and adding are checked against different permissions, chosen by IsEditing.
            return IsEditing ? PermissionEnum.EditExternalService :
                PermissionEnum.AddExternalService;
        }

        protected override void DispatchSaveRequest(Action<ExternalServiceFullDTO> onSaved)
        {
            // The whole Model is sent; onSaved receives the entity returned in the response, not
            // the local Model.
            DataService.DispatchRequest(new SaveExternalServiceRequest() { Entity = Model },
                (ExternalServiceResponse response) =>
                {
                    onSaved(response.Entity);
                });
        }

        #endregion AddEditRecordViewModel
    }
}
