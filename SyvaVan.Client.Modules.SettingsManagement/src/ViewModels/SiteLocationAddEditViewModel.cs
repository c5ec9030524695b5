/*
 * Backs the add/edit screen for one site location by exposing the fields of a SiteLocationFullDTO
 * as bindable properties. Each property writes straight through to Model and raises change
 * notification only when the value actually differs. The protected overrides are the hooks the
 * AddEditRecordViewModel base calls. Adding starts from CreateDefaultModel and loads the list of
 * processing sites. Editing replaces Model with the fetched entity before the callback runs.
 * Saving sends Model and, after adding a non-loan site, opens a popup for that new site.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region when it is navigated away from,
    /// so state such as IsAddingSite is not carried into a later visit.
    /// </summary>
    [Export(typeof(ISiteLocationAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationAddEditViewModel : AddEditRecordViewModel<SiteLocationFullDTO>, ISiteLocationAddEditViewModel
    {
        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Filled only on the add path; stays null while editing, so bindings see no items in that
        /// case.
        /// </summary>
        private IEnumerable<ForeignKeyItem> _siteLocations;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Set true when adding and false when editing; OnSaved reads it to decide whether to open
        /// the follow-up popup.
        /// </summary>
        private bool _isAddingSite;
        /// <summary>
        /// GIAISiteReference as it was when the view opened: the loaded value when editing, an
        /// empty string when adding.
        /// </summary>
        private string _originalSiteGS1Reference;
        private bool _showOffsiteSettingOption;

        /// <summary>
        /// MEF supplies every argument; the two site-location validators are composed into the
        /// single Validator the base class uses.
        /// </summary>
        [ImportingConstructor]
        public SiteLocationAddEditViewModel(ISettingsManagementDataService settingsManDataService,
            ISiteLocationDescriptionValidator siteLocationDescriptionValidator,
            ISiteLocationShortCodeValidator siteLocationShortCodeValidator,
            ILookupsDataService dataService,
            ISettingsService settingsService)
        {
            _dataService = dataService;
            _settingsService = settingsService;
            _settingsManDataService = settingsManDataService;
            this.Validator = new Common.Validation.Core.SiteLocationValidator(siteLocationDescriptionValidator, 
                siteLocationShortCodeValidator);
        }

        /// <summary>
        /// Drives add-only parts of the view; the setter skips notification when the value is
        /// unchanged.
        /// </summary>
        public bool IsAddingSite
        {
            get { return _isAddingSite; }
            set
            {
                if (_isAddingSite != value)
                {
                    _isAddingSite = value;
                    RaisePropertyChanged(() => IsAddingSite);
                }
            }
        }

        public bool ShowOffsiteSettingOption
        {
            get { return _showOffsiteSettingOption; }
            set
            {
                if (_showOffsiteSettingOption != value)
                {
                    _showOffsiteSettingOption = value;
                    RaisePropertyChanged(() => ShowOffsiteSettingOption);
                }
            }
        }

        /// <summary>
        /// This and the other model-backed properties dereference Model, so they need a model to
        /// exist (the default or the fetched one) before the view binds.
        /// </summary>
        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string ShortCode
        {
            get { return this.Model.ShortCode; }
            set
            {
                if (this.Model.ShortCode != value)
                {
                    this.Model.ShortCode = value;
                    RaisePropertyChanged(() => ShortCode);
                }
            }
        }

        public string UnitAcronym
        {
            get { return this.Model.UnitAcronym; }
            set
            {
                if (this.Model.UnitAcronym != value)
                {
                    this.Model.UnitAcronym = value;
                    RaisePropertyChanged(() => UnitAcronym);
                }
            }
        }

        public string ContactName
        {
            get { return this.Model.ContactName; }
            set
            {
                if (this.Model.ContactName != value)
                {
                    this.Model.ContactName = value;
                    RaisePropertyChanged(() => ContactName);
                }
            }
        }

        public string ContactAddress
        {
            get { return this.Model.ContactAddress; }
            set
            {
                if (this.Model.ContactAddress != value)
                {
                    this.Model.ContactAddress = value;
                    RaisePropertyChanged(() => ContactAddress);
                }
            }
        }

        public string GIAIPrefix
        {
            get { return this.Model.GIAIPrefix; }
            set
            {
                if (this.Model.GIAIPrefix != value)
                {
                    this.Model.GIAIPrefix = value;
                    RaisePropertyChanged(() => GIAIPrefix);
                }
            }
        }

        public string GIAISiteReference
        {
            get { return this.Model.GIAISiteReference; }
            set
            {
                if (this.Model.GIAISiteReference != value)
                {
                    this.Model.GIAISiteReference = value;
                    RaisePropertyChanged(() => GIAISiteReference);
                }
            }
        }

        public string PackCodePrefix
        {
            get { return this.Model.PackCodePrefix; }
            set
            {
                if (this.Model.PackCodePrefix != value)
                {
                    this.Model.PackCodePrefix = value;
                    RaisePropertyChanged(() => PackCodePrefix);
                }
            }
        }

        /// <summary>
        /// Guid comparison is by value, so re-selecting the same site raises no notification.
        /// </summary>
        public System.Guid SettingSiteLocation
        {
            get { return this.Model.SettingSiteLocation; }
            set
            {
                if (this.Model.SettingSiteLocation != value)
                {
                    this.Model.SettingSiteLocation = value;
                    RaisePropertyChanged(() => SettingSiteLocation);
                }
            }
        }

        public bool IsLoanSite
        {
            get { return this.Model.IsLoanSite; }
            set
            {
                if (this.Model.IsLoanSite != value)
                {
                    this.Model.IsLoanSite = value;
                    RaisePropertyChanged(() => IsLoanSite);
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a new list always notifies, even when its contents
        /// equal the old list.
        /// </summary>
        public IEnumerable<ForeignKeyItem> SiteLocations
        {
            get { return _siteLocations; }
            set
            {
                if (_siteLocations != value)
                {
                    _siteLocations = value;
                    RaisePropertyChanged(() => SiteLocations);
                }
            }
        }

        public string GLNPrefix
        {
            get { return this.Model.GLNPrefix; }
            set
            {
                if (this.Model.GLNPrefix != value)
                {
                    this.Model.GLNPrefix = value;
                    RaisePropertyChanged(() => GLNPrefix);
                }
            }
        }

        public bool OffsiteSettingsIndependent
        {
            get { return this.Model.OffsiteSettingsIndependent; }
            set
            {
                if (this.Model.OffsiteSettingsIndependent != value)
                {
                    this.Model.OffsiteSettingsIndependent = value;
                    RaisePropertyChanged(() => OffsiteSettingsIndependent);
                }
            }
        }

        protected override void CreateDefaultModel()
        {
            // New sites start active, take the current default site location as their setting
            // site, and use "SSD" as the unit acronym.
            this.Model = new SiteLocationFullDTO { IsActive = true, SettingSiteLocation = AuthorizationService.DefaultSiteLocationId, UnitAcronym = "SSD" };
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Base behaviour runs first, before the add-specific title, flags and lookup request.
            base.OnNavigateToViewForAdding();
            this.Title = string.Format("Add Site Location");
            // The list arrives in the callback, so SiteLocations can still be null when the rest
            // of this method has finished.
            _dataService.GetAllProcessingSiteLocations(lr =>
            {
                // Materialising the ordered query into a List sorts it once by Description,
                // ascending, rather than every time a binding enumerates it.
                this.SiteLocations = new List<ForeignKeyItem>(from list in lr orderby list.Description select list);
                return;
            }, false);
            this.IsAddingSite = true;
            // When adding, the offsite option is always shown; when editing it depends on
            // multi-site mode.
            this.ShowOffsiteSettingOption = true;
            _originalSiteGS1Reference = string.Empty;
        }

        protected override void OnNavigateToViewForEditing(System.Guid id, Action callback)
        {
            this.Title = string.Format("Edit Site Location");
            this.IsAddingSite = false;
            this.ShowOffsiteSettingOption = AuthorizationService.IsMultiSite;
            // The callback is invoked only after the response has replaced Model, so the caller
            // always sees the loaded entity.
            DataService.DispatchRequest<GetSiteLocationRequest, SiteLocationResponse>(
                new GetSiteLocationRequest { EntityId = id }, response =>
                {
                    this.Model = response.Entity;
                    // Captured after Model is replaced, so it reflects the stored value rather
                    // than any later edit.
                    _originalSiteGS1Reference = this.Model.GIAISiteReference;
                    callback();
                });

        }

        protected override PermissionEnum GetSavePermission()
        {
            // Adding and editing are both gated by the same EditSiteLocation permission.
            return PermissionEnum.EditSiteLocation;
        }

        protected override void DispatchSaveRequest(Action<SiteLocationFullDTO> onSaved)
        {
            // The entity passed to onSaved comes from the response rather than from Model; OnSaved
            // reads its Id for the follow-up navigation.
            DataService.DispatchRequest<SaveSiteLocationRequest, SiteLocationResponse>(
                new SaveSiteLocationRequest {Entity = this.Model}, response =>
                {
                    onSaved(response.Entity);
                });
        }

        protected override void OnSaved(SiteLocationFullDTO entity)
        {
            base.OnSaved(entity);
            // The loan flag is read from Model, the add flag from the field. For example, adding a
            // site with IsLoanSite false opens LoginAddView with SiteLocationId set to the saved
            // Id. Editing, or adding a loan site, opens nothing.
            if(!this.Model.IsLoanSite && _isAddingSite)
            {
                UriQuery query = new UriQuery();
                query.Add("SiteLocationId", entity.Id.ToString());
                NavigateToView("PopupRegion", "LoginAddView", query, null);
            }
        }
    }
}
