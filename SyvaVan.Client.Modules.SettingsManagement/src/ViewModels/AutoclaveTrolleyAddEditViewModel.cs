/*
 * Backs the popup used to add or edit an autoclave trolley, exposing the fields of an
 * AutoclaveTrolleyFullDTO model for binding and saving them through the data service. The base
 * add/edit view model drives the flow: navigation first reads a list of trolley names from the
 * region context, then either CreateDefaultModel builds a blank record or
 * OnNavigateToViewForEditing loads one by id. Each bound property reads and writes straight
 * through to Model, so replacing Model swaps every bound value at once. The permission needed to
 * save differs between adding and editing.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using FluentValidation;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Autoclave;
    using SyvaVan.Common.Responses.Autoclave;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.Validation.Autoclave;
    using SyvaVan.Common.Validation.Autoclave.CustomValidation;

    [Export(typeof(IAutoclaveTrolleyAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveTrolleyAddEditViewModel : AddEditRecordViewModel<AutoclaveTrolleyFullDTO>, IAutoclaveTrolleyAddEditViewModel
    {
        #region Fields (1) 

        /// <summary>
        /// Trolley names handed over by the management screen through the region context; when
        /// editing, the loaded trolley's own name is taken out of this list.
        /// </summary>
        IList<string> NameList;
        #endregion Fields 

        #region Constructors (1) 

        [ImportingConstructor]
        public AutoclaveTrolleyAddEditViewModel(IAutoclaveTrolleyNameValidator autoclaveTrolleyNameValidator): base()
		{
			// The validator is given the imported name validator; the rules it applies are defined
			// in those types, not in this class.
			Validator = new AutoclaveTrolleyValidator(autoclaveTrolleyNameValidator);
		}
        #endregion Constructors 

        #region Properties (10) 

        public bool ShowMachineProgramOption
        {
            // Read from the authorization service on every get; no change notification is raised
            // for it here.
            get { return AuthorizationService.HasMachineProgramFunction; }
        }
        public string Name
		{
			get
			{
				return Model.Name;
			}
			set
			{
				// The event is raised only when the value really changes, so writing the same text
				// back raises nothing.
				if (Model.Name != value)
				{
					Model.Name = value;
					RaisePropertyChanged(() => Name);
				}
			}
		}

		public string UniqueCode
		{
			get
			{
				return Model.UniqueCode;
			}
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
			get
			{
				return Model.NoOfActiveSessions;
			}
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
			get
			{
				return Model.MaxItems;
			}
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
			get
			{
				return Model.MaxStockItems;
			}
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
			get
			{
				return Model.AllowMixedProgramTypes;
			}
			set
			{
				// Nullable comparison: null and false count as different, so switching between
				// them still raises the change event.
				if (Model.AllowMixedProgramTypes != value)
				{
					Model.AllowMixedProgramTypes = value;
					RaisePropertyChanged(() => AllowMixedProgramTypes);
				}
			}
		}

        #endregion Properties 

        #region Methods (8) 

        // Public Methods (3) 

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Assigned before the base call, so NameList is already set if the base navigation
            // goes on to OnNavigateToViewForEditing, which removes a name from it.
            NameList = GetDataFromRegionContext<IList<string>>();
            base.OnNavigatedToView(navigationContext, callback);
        }

        // Protected Methods (5) 

        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            // A record that is not being edited is a new one and needs the add permission; an
            // existing record needs the edit permission.
            if (!IsEditing)
            {
                return PermissionEnum.AddAutoclaveTrolley;
            }
            return PermissionEnum.EditAutoclaveTrolley;
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // Set after the base call, so any title the base assigns for adding is overwritten.
            Title = "Add AutoclaveTrolley";
        }

        protected override void DispatchSaveRequest(Action<AutoclaveTrolleyFullDTO> onSaved)
        {
            // Sends the whole Model; onSaved receives the entity returned in the response, not the
            // local Model.
            DataService.DispatchRequest(new SaveAutoclaveTrolleyRequest { Entity = Model }, (AutoclaveTrolleyResponse response) =>
                                                                                  {
                                                                                      onSaved.Invoke((response.Entity));
                                                                                  });
        }

        protected override void CreateDefaultModel()
		{
			// New trolleys start active, with empty text fields, mixed program types off and the
			// user's default site location; the numeric fields keep whatever the DTO gives them.
			Model = new AutoclaveTrolleyFullDTO
			{
				IsActive = true,
				UniqueCode = string.Empty,	
				Name = string.Empty,	
                AllowMixedProgramTypes = false,		
				SiteLocationId = AuthorizationService.DefaultSiteLocationId,			
			};
		}

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit AutoclaveTrolley";
            // The trolley is loaded asynchronously; callback runs only after Model has been
            // replaced, so the base flow continues with the loaded values.
            DataService.DispatchRequest(new GetAutoclaveTrolleyRequest { EntityId = id }, (AutoclaveTrolleyResponse response) =>
                                                                                               {
                                                                                                   Model = (response.Entity);
                                                                                                   // The record's current name is dropped from
                                                                                                   // NameList, so the list no longer holds the name
                                                                                                   // this trolley already has; this depends on
                                                                                                   // OnNavigatedToView having set NameList first.
                                                                                                   NameList.Remove(Model.Name);
                                                                                                   callback.Invoke();
                                                                                               });
        }
        #endregion Methods 
    }
}
