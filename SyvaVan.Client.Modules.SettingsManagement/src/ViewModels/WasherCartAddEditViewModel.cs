/*
 * Backs the add and edit screen for a washer cart record by exposing the fields of a
 * WasherCartFullDTO Model as bindable properties that raise change notifications. InitViewData
 * loads pack ratings and processing site locations into sorted lists. The two multi-select
 * commands build dialog items from those lists, raise one shared interaction request, and write
 * the confirmed choices back into the Model's validation lists. Saving sends a save request and
 * hands back the entity the server returns, and validation runs the WasherCartValidator with the
 * "All" rule set. For edits, the cart's own name is removed from a name list read from the region
 * context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IWasherCartAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherCartAddEditViewModel : AddEditRecordViewModel<WasherCartFullDTO>, IWasherCartAddEditViewModel
    {
        /// <summary>
        /// Taken from the region context on navigation; when editing, the loaded cart's own name is
        /// removed from it.
        /// </summary>
        IList<string> NameList;

        /// <summary>
        /// Filled asynchronously by InitViewData and sorted by Description; ShowValidationSites
        /// iterates it, so it must be loaded before that command runs.
        /// </summary>
        IList<ForeignKeyItem> _siteLocations;
        IList<LookupHeaderDTO> _packRatings;

        /// <summary>
        /// Records which dialog was opened last, so the single confirmation callback knows which
        /// Model list the response belongs to.
        /// </summary>
        MultiSelectEnum _selectedItemEnum;

        DelegateCommand _selectValidationRatingsCommand;
        DelegateCommand _selectValidationSitesCommand;

        /// <summary>
        /// One request object serves both the ratings and the sites dialogs; the view handles Raise
        /// and shows the item list passed as Content.
        /// </summary>
        InteractionRequest<Confirmation> _selectedItemRequest;

        ILookupsDataService _lookupsDataService;

        [ImportingConstructor]
        public WasherCartAddEditViewModel(IWasherCartNameValidator washerCartNameValidator, ILookupsDataService lookupsDataService)
        {
            _lookupsDataService = lookupsDataService;

            _selectedItemRequest = new InteractionRequest<Confirmation>();

            _selectValidationRatingsCommand = new DelegateCommand(ShowValidationRatings);
            _selectValidationSitesCommand = new DelegateCommand(ShowValidationSites);

            // The name validator is passed into the WasherCartValidator, which Validate later runs
            // against the Model.
            Validator = new WasherCartValidator(washerCartNameValidator);
        }

        public ICommand SelectValidationRatingsCommand
        {
            get { return _selectValidationRatingsCommand; }
        }

        public ICommand SelectValidationSitesCommand
        {
            get { return _selectValidationSitesCommand; }
        }

        /// <summary>
        /// Read from the authorization service on each get, with no stored copy.
        /// </summary>
        public bool ShowMachineProgramOption { get { return AuthorizationService.HasMachineProgramFunction; } }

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

        public int MaxItems
        {
            get { return Model.MaxItems; }
            set
            {
                if (Model.MaxItems != value)
                {
                    Model.MaxItems = value;
                    RaisePropertyChanged(() => MaxItems);
                }
            }
        }

        public int MaxStockItems
        {
            get { return Model.MaxStockItems; }
            set
            {
                if (Model.MaxStockItems != value)
                {
                    Model.MaxStockItems = value;
                    RaisePropertyChanged(() => MaxStockItems);
                }
            }
        }

        public bool? AllowMixedProgramTypes
        {
            get { return Model.AllowMixedProgramTypes; }
            set
            {
                if (Model.AllowMixedProgramTypes != value)
                {
                    Model.AllowMixedProgramTypes = value;
                    RaisePropertyChanged(() => AllowMixedProgramTypes);
                }
            }
        }

        public bool? AllowMatchingItems
        {
            get { return Model.AllowMatchingItems; }
            set
            {
                if (Model.AllowMatchingItems != value)
                {
                    Model.AllowMatchingItems = value;
                    RaisePropertyChanged(() => AllowMatchingItems);
                    // BlockMatchingItems is computed from the same Model field, so it must be
                    // notified too or a bound inverse control would go stale.
                    RaisePropertyChanged(() => BlockMatchingItems);
                }
            }
        }

        public bool? BlockMatchingItems
        {
            // Tri-state inverse of AllowMatchingItems: null stays null, true maps to false, and
            // false maps to true.
            get { return Model.AllowMatchingItems == null ? (bool?)null : !Model.AllowMatchingItems.Value; }
            set
            {
                // The incoming value is inverted before comparing, e.g. setting BlockMatchingItems
                // to true stores AllowMatchingItems = false, and nothing is raised if it already
                // was false.
                if (Model.AllowMatchingItems != (value == null ? (bool?)null : !value.Value))
                {
                    Model.AllowMatchingItems = value == null ? (bool?)null : !value.Value;
                    RaisePropertyChanged(() => AllowMatchingItems);
                    RaisePropertyChanged(() => BlockMatchingItems);
                }
            }
        }


        public bool EnableAdditionalLoadValidation
        {
            get { return Model.EnableAdditionalLoadValidation; }
            set
            {
                if (Model.EnableAdditionalLoadValidation != value)
                {
                    Model.EnableAdditionalLoadValidation = value;
                    RaisePropertyChanged(() => EnableAdditionalLoadValidation);

                    // Turning extra load validation off resets the matching flag to null and
                    // empties both validation lists, then notifies every property derived from
                    // them.
                    if (value == false)
                    {
                        Model.AllowMatchingItems = null;
                        Model.SiteValidations.Clear();
                        Model.PackRatingValidations.Clear();

                        // inform prism of updates
                        RaisePropertyChanged(() => AllowMatchingItems);
                        RaisePropertyChanged(() => BlockMatchingItems);
                        RaisePropertyChanged(() => IsValidationRatingsSelected);
                        RaisePropertyChanged(() => IsValidationSitesSelected);
                    }
                    else
                    {
                        // Turning it on defaults to allowing matching items, which makes
                        // BlockMatchingItems read false.
                        Model.AllowMatchingItems = true;

                        // inform prism of updates
                        RaisePropertyChanged(() => AllowMatchingItems);
                        RaisePropertyChanged(() => BlockMatchingItems);
                    }
                }
            }
        }

        public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The callback acts only when the user confirms; a cancelled dialog leaves the Model
        /// unchanged. The returned Content is cast back to the list type that was sent.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
            });
        }

        /// <summary>
        /// Routes on the dialog type recorded by the Show method; a value outside the two cases
        /// does nothing.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ratings:
                    UpdateSelectedValidationRatings(response);
                    break;

                case MultiSelectEnum.sites:
                    UpdateSelectedValidationSites(response);
                    break;
            }
        }


        #region ValidationRatings
        /// <summary>
        /// Marks the dialog type before raising so the shared callback routes the response to the
        /// ratings list.
        /// </summary>
        private void ShowValidationRatings()
        {
            _selectedItemEnum = MultiSelectEnum.ratings;
            List<SelectedItemViewModel> packRatingList = new List<SelectedItemViewModel>();

            foreach (var item in _packRatings)
            {
                var svm = new SelectedItemViewModel(item);

                // Pre-selects ratings already on the Model, which depends on how LookupHeaderDTO
                // equality is defined for Contains.
                if (Model != null &&
                    Model.PackRatingValidations != null && 
                    Model.PackRatingValidations.Contains(item))
                {
                    svm.IsSelected = true;
                }
                                
                packRatingList.Add(svm);
            }

            ShowMultiSelect(packRatingList, "Select Ratings");
        }

        private void UpdateSelectedValidationRatings(List<SelectedItemViewModel> response)
        {
            // Builds a new list rather than editing the old one, so any rating left unchecked
            // drops out. If response is null, the list stays empty and no change is raised.
            Model.PackRatingValidations = new List<LookupHeaderDTO>();

            if (response != null)
            {
                // Only add the pack ratings that I selected.
                foreach (var rating in response)
                {
                    if (rating.IsSelected)
                    {
                        // Enum.Parse ignores case here but throws if rating.Name matches no
                        // LookupNameEnum member.
                        Model.PackRatingValidations.Add(new LookupHeaderDTO()
                        {
                            Id = rating.Id,
                            Description = rating.Description,
                            Name = (LookupNameEnum)Enum.Parse(typeof(LookupNameEnum), rating.Name, true),
                            IsActive = true
                        });
                    }
                }

                RaisePropertyChanged(() => IsValidationRatingsSelected);
            }
        }

        /// <summary>
        /// True only when at least one rating is chosen; a null or empty list reads as false.
        /// </summary>
        public bool IsValidationRatingsSelected
        {
            get { return Model.PackRatingValidations != null && Model.PackRatingValidations.Count > 0; }
        }
        #endregion


        #region ValidationSites
        private void ShowValidationSites()
        {
            // Marks the dialog type so the shared callback routes the response to the site list.
            _selectedItemEnum = MultiSelectEnum.sites;
            List<SelectedItemViewModel> siteLocationList = new List<SelectedItemViewModel>();

            foreach (var item in _siteLocations)
            {
                var svm = new SelectedItemViewModel(item);

                // An entry is ticked when the Model's SiteValidations already contains that
                // location.
                if (Model != null &&
                    Model.SiteValidations != null &&
                    Model.SiteValidations.Contains(item))
                {
                    svm.IsSelected = true;
                }

                siteLocationList.Add(svm);
            }

            ShowMultiSelect(siteLocationList, "Select Sites");
        }

        private void UpdateSelectedValidationSites(List<SelectedItemViewModel> response)
        {
            // Replaced wholesale, like the ratings, so only items still ticked in the response
            // survive.
            Model.SiteValidations = new List<ForeignKeyItem>();

            if (response != null)
            {
                //Only add the site locations that I selected.
                foreach (var site in response)
                {
                    if (site.IsSelected)
                    {
                        Model.SiteValidations.Add(new ForeignKeyItem(site.Id, site.Description, true));
                    }
                }

                RaisePropertyChanged(() => IsValidationSitesSelected);
            }
        }

        /// <summary>
        /// True only when the site list is non-null and holds at least one entry.
        /// </summary>
        public bool IsValidationSitesSelected
        {
            get { return Model.SiteValidations != null && Model.SiteValidations.Count > 0; }
        }
        #endregion


        protected override PermissionEnum GetSavePermission()
        {            
            // An edit needs the edit permission and a new record needs the add permission.
            return IsEditing ? PermissionEnum.EditMasterDataWasherCart : PermissionEnum.AddMasterDataWasherCart;
        }

        protected override void DispatchSaveRequest(Action<WasherCartFullDTO> onSaved)
        {
             // onSaved receives the entity from the server response, not the local Model, so any
             // values the server sets flow back.
             this.DataService.DispatchRequest<SaveWasherCartRequest, WasherCartResponse>(
                new SaveWasherCartRequest {Entity = this.Model},
                response => onSaved(response.Entity));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before the base call so the list is in place when the editing load callback
            // removes this cart's name from it.
            NameList = base.GetDataFromRegionContext<IList<string>>();
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Washer Cart";
        }

        protected override void CreateDefaultModel()
        {
            // A new cart starts active with empty name and code and mixed program types off, and
            // is assigned to the user's default site location. AllowMatchingItems and the
            // validation lists keep their DTO defaults.
            Model = new WasherCartFullDTO()
            {
                IsActive = true,
                UniqueCode = string.Empty,
                Name = string.Empty,                
                AllowMixedProgramTypes = false,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Washer Cart";
            // The Model is replaced only when the response arrives, and callback runs after that,
            // so the caller continues with the loaded record.
            this.DataService.DispatchRequest<GetWasherCartRequest, WasherCartResponse>(
                new GetWasherCartRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    // If the name is not in the list, Remove just returns false and the list is
                    // unchanged.
                    NameList.Remove(Model.Name); // remove self name for validation
                    callback();
                });
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // ValidationLevel.All.ToString() yields the member name, so the rule set named "All"
            // is run.
            return Validator.Validate(Model, ruleSet: ValidationLevel.All.ToString());
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Both lookups arrive through callbacks. Each copies the result into a new list
            // ordered by Description, so dialog items appear alphabetically.
            _lookupsDataService.GetAllPackRatings(list =>
            {
                _packRatings = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);

            _lookupsDataService.GetAllProcessingSiteLocations(list =>
            {
                _siteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);
        }

        /// <summary>
        /// Tags which multi-select dialog the shared confirmation response belongs to.
        /// </summary>
        private enum MultiSelectEnum
        {
            ratings, sites
        }
    }
}
