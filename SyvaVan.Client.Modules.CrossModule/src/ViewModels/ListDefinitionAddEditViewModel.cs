/*
 * A view model for adding or editing one entry of a lookup list, where the kind of list, its
 * display name and some flags arrive as navigation parameters. OnNavigatedToView reads those
 * parameters and takes the existing entries from the region context, and the overridden add and
 * edit hooks either build a blank model or load the entry by id. InitViewData loads base-type
 * choices, but only for pack item types and sterile methods. On save, the description and
 * email-domain checks run, the request class is picked from the lookup type, and the dispatcher's
 * generic DispatchRequest is called through reflection. OnSaved then clears two dispatcher caches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Infrastructure.Services;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive = false tells Prism to remove the view
    /// from its region once it is deactivated, so each navigation works on a new instance.
    /// </summary>
    [Export(typeof(IListDefinitionAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ListDefinitionAddEditViewModel : AddEditRecordViewModel<LookupFullDTO>, IListDefinitionAddEditViewModel
    {
        /// <summary>
        /// Parsed from the "LookupType" parameter. It chooses the base-type source, the save
        /// request class and which options are visible, and it is written to the model just before
        /// saving.
        /// </summary>
        private LookupTypeEnum _lookupType;
        /// <summary>
        /// Taken from the "LookupName" parameter and used only in titles and user messages.
        /// </summary>
        private string _lookupName;
        /// <summary>
        /// The lookup name, plus an "xxx@" suffix for email domain lists, so the label shows that
        /// only the part after @ is entered.
        /// </summary>
        private string _lookupLabel;
        /// <summary>
        /// Once true, later IsDefault changes skip the prompt. Loading an entry for editing clears
        /// it.
        /// </summary>
        private bool _isDefaultMessage;
        /// <summary>
        /// Entries already in the list, taken from the region context. ValidateDescription checks
        /// them for duplicates.
        /// </summary>
        private List<ForeignKeyItem> _existingList;
        /// <summary>
        /// Hidden for stock maintenance, contamination types and email domain lists; see
        /// OnNavigatedToView.
        /// </summary>
        private bool _isDefaultVisible;
        /// <summary>
        /// True only for PackItemType and PackSterileMethod. It turns on base-type loading and the
        /// required-base-type check.
        /// </summary>
        private bool _isBaseTypeVisible;
        /// <summary>
        /// Comes from the "CanEditBaseType" parameter and is only set when the base type is
        /// visible.
        /// </summary>
        private bool _isBaseTypeEnabled;
        /// <summary>
        /// Filled by InitViewData from one of two data service calls.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _baseTypeList;
        private readonly ICrossModuleDataService _crossModuleDataService;

        [ImportingConstructor]
        public ListDefinitionAddEditViewModel( ICrossModuleDataService crossModuleDataService )
        {
            _crossModuleDataService = crossModuleDataService;
        }

        /// <summary>
        /// These four read-only properties have no setters, so OnNavigatedToView raises their
        /// change notices itself after setting the fields.
        /// </summary>
        public bool IsBaseTypeVisible { get { return _isBaseTypeVisible; } }

        public bool IsBaseTypeEnabled { get { return _isBaseTypeEnabled; } }

        public bool IsDefaultVisible { get { return _isDefaultVisible; } }

        public string LookupLabel { get { return _lookupLabel; } }

        /// <summary>
        /// Writes straight through to Model, so Model must exist before the view binds to this
        /// property.
        /// </summary>
        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                if ( this.Model.Description != value )
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged( () => this.Description );
                }
            }
        }

        /// <summary>
        /// The setter never writes the model directly. It hands the value to ValidateDefaultChange,
        /// which may apply it later from a dialog callback or not at all, and which raises the
        /// change notice.
        /// </summary>
        public bool IsDefault
        {
            get { return this.Model.IsDefault; }
            set
            {
                if ( this.Model.IsDefault != value )
                {
                    ValidateDefaultChange( value );
                }
            }
        }

        /// <summary>
        /// Also set by InitViewData when a new entry takes the default base type.
        /// </summary>
        public Guid? BaseTypeId
        {
            get { return this.Model.BaseTypeId; }
            set
            {
                if ( this.Model.BaseTypeId != value )
                {
                    this.Model.BaseTypeId = value;
                    this.RaisePropertyChanged( () => this.BaseTypeId );
                }
            }
        }


        public ObservableCollection<LookupHeaderDTO> BaseTypeList
        {
            get { return this._baseTypeList; }
            set
            {
                if ( this._baseTypeList != value )
                {
                    this._baseTypeList = value;
                    this.RaisePropertyChanged( () => this.BaseTypeList );
                }
            }
        }

        /// <summary>
        /// Header text for the base-type choice. It has text only for sterile methods; pack item
        /// types get null.
        /// </summary>
        public string BaseHeader
        {
            get
            {
                if ( _lookupType == LookupTypeEnum.PackSterileMethod )
                {
                    return "Icon Type";
                }
                return null;
            }
        }

        /// <summary>
        /// The first change after the flag is cleared shows a dialog. Turning the default on asks
        /// for confirmation and applies only on a yes; turning it off shows a notice and applies
        /// once it is dismissed. Either way the flag is then set, even after a "no", so later
        /// toggles apply at once.
        /// </summary>
        private void ValidateDefaultChange( bool value )
        {
            //if the dialogue has already been shown (once per window opening) then don't show the message again.
            //Just go to the requested value
            if ( _isDefaultMessage )
            {
                this.Model.IsDefault = value;
                this.RaisePropertyChanged( () => this.IsDefault );
                return;
            }

            string message;
            // The new value decides which dialog is shown, because only setting a default affects
            // other records.
            if ( value )
            {
                message = "Setting this to default will remove the default from any other lookup value." + Environment.NewLine + "Please confirm you wish to do so";
                //if making this default,or removing a default will result in a change to another record(i.e. one with a default)
                RaiseConfirmInteractionRequest( "Change of default", message,
                                           response =>
                                           {
                                               if ( response )
                                               {
                                                   this.Model.IsDefault = value;
                                                   this.RaisePropertyChanged( () => this.IsDefault );
                                               }
                                               // Set whether or not the user confirmed, so
                                               // declining still stops a second prompt.
                                               _isDefaultMessage = true;//This means the message will only get shown again when the window is navigated to again
                                           } );
            }
            else
            {
                message = "Removing the default will mean there is no definition with a default value.";
                //if removing a default will not result in a change to another record(i.e. no record is currently default)
                RaiseNotificationRequest( "Loss of default", message,
                                       () =>
                                       {
                                           this.Model.IsDefault = value;
                                           this.RaisePropertyChanged( () => this.IsDefault );
                                           _isDefaultMessage = true;//This means the message will only get shown again when the window is navigated to again
                                       } );
            }
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure, showing a notice for it.
        /// First a non-blank description, then no clash with another entry, then a chosen base type
        /// when one is shown. It returns true only if all three pass.
        /// </summary>
        private bool ValidateDescription()
        {
            if ( this.Model == null || string.IsNullOrWhiteSpace( this.Model.Description ) )
            {
                string message = "The " + _lookupName + " description must be entered";
                RaiseNotificationRequest( "Validation Error", message );
                return false;
            }

            // The comparison is case-insensitive and ignores surrounding spaces, and the entry's
            // own Id is left out, so saving an edited entry with its old text still passes. For
            // example, an inactive " Small" clashes with "small ", and the message ends "an
            // existing (inactive) entry."
            var exists = this._existingList.FirstOrDefault(x => x.Description.ToUpper().Trim() == this.Model.Description.ToUpper().Trim() && x.Id != this.Model.Id);
            if (exists != null)
            {
                string appender = string.Empty;
                if (!exists.IsActive)
                    appender = " (inactive)";

                string message = string.Format("The {0} description entered matches an existing{1} entry.", _lookupName, appender);
                RaiseNotificationRequest("Validation Error", message);
                return false;
            }
            // The base type is only required when the field is visible, that is for PackItemType
            // and PackSterileMethod.
            if (_isBaseTypeVisible)
            {
                if (!this.Model.BaseTypeId.HasValue)
                {
                    string message = "The base type for this entry must be selected.";
                    RaiseNotificationRequest("Validation Error", message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to email domain whitelist entries and passes every other type. It rejects
        /// any "@", then checks the text against a regex from the system settings.
        /// </summary>
        private bool ValidateEmail()
        {
            if (this.Model.LookupType == LookupTypeEnum.EmailDomainWhitelist)
            {
                if (this.Model.Description.Contains("@"))
                {
                    string message = "The domain address should not include @, or any specific email address.";
                    RaiseNotificationRequest("Validation Error", message);
                    return false;
                }

                // A null or empty setting skips the format check, so any text without "@" is
                // accepted.
                string regEx = SettingService.GetSystemSettingString(SystemSettingEnum.DomainIsValidRegEx);

                if (!string.IsNullOrEmpty(regEx))
                {
                    var input = new Regex(regEx);
                    string sampleemail = "x@" + this.Model.Description;
                    if (!input.Match(sampleemail).Success)
                    {
                        string message = "The domain address is not in a valid format.";
                        RaiseNotificationRequest("Validation Error", message);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps each lookup type to the request class that saves it; types not listed return null.
        /// Each class returned must have a parameterless constructor and derive from
        /// SaveEntityRequest&lt;LookupFullDTO&gt;, because DispatchSaveRequest creates it with
        /// Activator.CreateInstance and casts it to that type.
        /// </summary>
        private Type GetSaveRequestType()
        {
            switch (this.Model.LookupType)
            {
                case LookupTypeEnum.PackItemSize:
                    return typeof(SaveLookupInstrumentPackItemSizeRequest);
                case LookupTypeEnum.PackItemType:
                    return typeof(SaveLookupInstrumentPackItemTypeRequest);
                case LookupTypeEnum.PackSpeciality:
                    return typeof(SaveLookupPackSpecialityRequest);
                case LookupTypeEnum.PackGroup:
                    return typeof(SaveLookupPackGroupRequest);
                case LookupTypeEnum.PackSterileMethod:
                    return typeof(SaveLookupPackSterileMethodRequest);
                case LookupTypeEnum.PackManufacturer:
                    return typeof(SaveLookupPackManufacturerRequest);
                case LookupTypeEnum.PackModel:
                    return typeof(SaveLookupPackModelRequest);
                case LookupTypeEnum.PackLockReason:
                    return typeof(SaveLookupPackLockReasonRequest);
                case LookupTypeEnum.PackExtraProcessAction:
                    return typeof(SaveLookupPackExtraProcessActionRequest);
                case LookupTypeEnum.LimitedUsePackItemType:
                    return typeof(SaveLookupLimitedUsePackItemTypeRequest);
                case LookupTypeEnum.LimitedUsePackItemSize:
                    return typeof(SaveLookupLimitedUsePackItemSizeRequest);
                case LookupTypeEnum.ImplantPackItemType:
                    return typeof(SaveLookupImplantPackItemTypeRequest);
                case LookupTypeEnum.ImplantPackItemSize:
                    return typeof(SaveLookupImplantPackItemSizeRequest);
                case LookupTypeEnum.TransferPointBudgetHolder:
                    return typeof(SaveLookupTransferPointBudgetHolderRequest);
                case LookupTypeEnum.TransferPointCostCentre:
                    return typeof(SaveLookupTransferPointCostCentreRequest);
                case LookupTypeEnum.TransferPointLevel1:
                    return typeof(SaveLookupTransferPointLevel1Request);
                case LookupTypeEnum.TransferPointLevel2:
                    return typeof(SaveLookupTransferPointLevel2Request);
                case LookupTypeEnum.StockItemCategory:
                    return typeof(SaveLookupStockItemCategoryRequest);
                case LookupTypeEnum.StockItemProductCode:
                    return typeof(SaveLookupStockItemProductCodeRequest);
                case LookupTypeEnum.StockItemSize:
                    return typeof(SaveLookupStockItemSizeRequest);
                case LookupTypeEnum.StockItemExpenseCode:
                    return typeof(SaveLookupStockItemExpenseCodeRequest);
                case LookupTypeEnum.StockItemShelfLocation:
                    return typeof(SaveLookupStockItemShelfLocationRequest);
                case LookupTypeEnum.StockItemCaseName:
                    return typeof(SaveLookupStockItemCaseNameRequest);
                case LookupTypeEnum.WasherExtraProcessAction:
                    return typeof(SaveLookupWasherExtraProcessActionRequest);
                case LookupTypeEnum.StorageCabinetExtraProcessAction:
                    return typeof(SaveLookupStorageCabinetExtraProcessActionRequest);
                case LookupTypeEnum.AutoclaveExtraProcessAction:
                    return typeof(SaveLookupAutoclaveExtraProcessActionRequest);
                case LookupTypeEnum.StockModuleItemType:
                    return typeof(SaveLookupStockModuleItemTypeRequest);
                case LookupTypeEnum.NCReportTo:
                    return typeof(SaveNCReportToRequest);
                case LookupTypeEnum.NCRootCause:
                    return typeof(SaveLookupNCRootCauseRequest);
                case LookupTypeEnum.NCActionStatus:
                    return typeof(SaveLookupNCActionStatusRequest);
                case LookupTypeEnum.StockModuleRejectionReason:
                    return typeof(SaveLookupStockModuleRejectionReasonRequest);
                case LookupTypeEnum.ContaminationType:
                    return typeof(SaveLookupContaminationTypeRequest);
                case LookupTypeEnum.LoanKitReason:
                    return typeof(SaveLookupLoanKitReasonRequest);
                case LookupTypeEnum.EmailDomainWhitelist:
                    return typeof(SaveEmailDomainWhitelistRequest);
                case LookupTypeEnum.BookingProcedureChapter:
                    return typeof(SaveBookingProcedureChapterRequest);
                case LookupTypeEnum.BookingProcedureSpeciality:
                    return typeof(SaveBookingProcedureSpecialityRequest);
                case LookupTypeEnum.ConsultantPreferenceVariant:
                    return typeof(SaveConsultantPreferenceVariantRequest);
                case LookupTypeEnum.BookingSupplier:
                    return typeof(SaveBookingSupplierRequest);
                case LookupTypeEnum.LogisticsJobSkipReason:
                    return typeof(SaveLogisticsJobSkipReasonRequest);
                case LookupTypeEnum.VehicleCheckType:
                    return typeof(SaveVehicleCheckTypeRequest);
                case LookupTypeEnum.WasherProgramType:
                    return typeof(SaveWasherProgramTypeRequest);
                case LookupTypeEnum.AutoclaveProgramType:
                    return typeof(SaveAutoclaveProgramTypeRequest);
            }
            return null;
        }

        /// <summary>
        /// Queues an async load of base-type choices before the base initialisation runs. The two
        /// branches differ only in the data service call: sterile icons for PackSterileMethod, item
        /// type bases for PackItemType.
        /// </summary>
        protected override void InitViewData()
        {
            if ( _isBaseTypeVisible )
            {
                if ( _lookupType == LookupTypeEnum.PackSterileMethod )
                {
                    AddAsyncInitAction<IList<LookupHeaderDTO>>( _crossModuleDataService.GetPackSterileIcons,
                                        list =>
                                        {
                                            // The list is replaced as a whole, and the setter
                                            // raises BaseTypeList's change notice.
                                            this.BaseTypeList = new ObservableCollection<LookupHeaderDTO>( list );
                                            if ( IsEditing )
                                            {
                                                // When editing, AddDtoIfNotInList is given the
                                                // model's stored BaseTypeId and a callback that
                                                // raises BaseTypeId's change notice again.
                                                this.BaseTypeList.AddDtoIfNotInList( Model.BaseTypeId, () => this.RaisePropertyChanged( () => this.BaseTypeId ) );
                                            }
                                            else
                                            {
                                                // A new entry takes the first base type flagged as
                                                // default. If none is flagged, BaseTypeId stays null
                                                // and ValidateDescription will ask for one.
                                                var defaultLu = list.FirstOrDefault( lu => lu.IsDefault );
                                                if ( defaultLu != null )
                                                {
                                                    this.BaseTypeId = defaultLu.Id;
                                                }
                                            }
                                        } );
                }
                else
                {
                    AddAsyncInitAction<IList<LookupHeaderDTO>>( _crossModuleDataService.GetPackItemTypeBases,
                                        list =>
                                        {
                                            this.BaseTypeList = new ObservableCollection<LookupHeaderDTO>( list );
                                            if ( IsEditing )
                                            {
                                                this.BaseTypeList.AddDtoIfNotInList( Model.BaseTypeId, () => this.RaisePropertyChanged( () => this.BaseTypeId ) );
                                            }
                                            else
                                            {
                                                var defaultLu = list.FirstOrDefault( lu => lu.IsDefault );
                                                if ( defaultLu != null )
                                                {
                                                    this.BaseTypeId = defaultLu.Id;
                                                }
                                            }
                                        } );
                }
            }
            // Called after the load is queued.
            base.InitViewData();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // Set after the base call, so this title is the one shown.
            this.Title = "Add to " + _lookupName + " list";
        }

        /// <summary>
        /// New entries start active, not default, not protected and with sort order 0. LookupType
        /// is left unset here and written in DispatchSaveRequest.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.Model = new LookupFullDTO
            {
                IsActive = true,
                IsDefault = false,
                IsProtected = false,
                SortOrder = 0
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set at once, but the model only arrives in the response callback.
            this.Title = "Edit existing " + _lookupName + " entry";

            this.DataService.DispatchRequest<GetLookupEntityRequest, LookupEntityResponse>(
                new GetLookupEntityRequest { EntityId = id },
                response =>
                {
                    // The loaded entity replaces the model before the flag reset and the callback,
                    // so the caller sees the loaded data.
                    this.Model = response.Entity;

                    //Set the flag to false so that the message gets reshown when editing different record
                    _isDefaultMessage = false;             

                    callback();
                } );
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Enum.Parse needs the parameter to name a LookupTypeEnum member and throws otherwise.
            _lookupType =
                (LookupTypeEnum)Enum.Parse( typeof( LookupTypeEnum ), navigationContext.Parameters[ "LookupType" ] );
            _lookupName = navigationContext.Parameters[ "LookupName" ];

            _lookupLabel = _lookupName;

            if (_lookupType == LookupTypeEnum.EmailDomainWhitelist)
            {
                // For example, a list named "Domains" gets the label "Domains   xxx@".
                _lookupLabel += "   xxx@";
            }

            // The opening view passes the current entries through the region context, and
            // ValidateDescription uses them for duplicate checks.
            _existingList = GetDataFromRegionContext<List<ForeignKeyItem>>();

            // The default option is hidden when opened from stock add/edit, and for contamination
            // types and email domain lists.
            if ( navigationContext.Parameters[ "FromFunction" ] == "StockAddEdit" || _lookupType ==  LookupTypeEnum.ContaminationType || _lookupType == LookupTypeEnum.EmailDomainWhitelist )//Default state should not be set from Stock Maintenance
            {
                _isDefaultVisible = false;
            }
            else
            {
                _isDefaultVisible = true;
            }

            // Reset on each navigation, so only the two base-typed lookups show the field.
            _isBaseTypeVisible = false;
            if ( _lookupType == LookupTypeEnum.PackItemType || _lookupType == LookupTypeEnum.PackSterileMethod )
            {
                _isBaseTypeVisible = true;
                // Boolean.Parse accepts only "true" or "false" in any letter case, so this
                // parameter must be supplied for these two lookup types.
                _isBaseTypeEnabled = Boolean.Parse( navigationContext.Parameters[ "CanEditBaseType" ] );
            }


            this.RaisePropertyChanged( () => this.IsBaseTypeVisible );
            this.RaisePropertyChanged( () => this.IsBaseTypeEnabled );
            this.RaisePropertyChanged( () => this.IsDefaultVisible );
            this.RaisePropertyChanged( () => this.LookupLabel );
            // The base call comes after every field and notice above is set.
            base.OnNavigatedToView( navigationContext, callback );
        }

        /// <summary>
        /// Adding and updating need separate permissions, chosen by IsEditing.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if ( !this.IsEditing )
            {
                return PermissionEnum.CreateLookupDefinitionValue;
            }
            return PermissionEnum.UpdateLookupDefinitionValue;
        }

        /// <summary>
        /// Only checks for a non-blank description. The full checks run in DispatchSaveRequest, so
        /// Save can be enabled and still end in a validation message.
        /// </summary>
        public override bool CanSave()
        {
            return this.Model != null && !string.IsNullOrWhiteSpace( this.Model.Description );
        }

        protected override void DispatchSaveRequest( Action<LookupFullDTO> onSaved )
        {
            	// Must come before ValidateEmail, which decides from Model.LookupType whether to
            	// check the domain.
            	this.Model.LookupType = _lookupType;
			
            	// A failed check only shows its message and returns, so onSaved is not called and
            	// the dialog stays open.
            	if (!ValidateDescription())
               	    return;

            	if (!ValidateEmail())
                    return;

            // Trimmed only after validation, which compares trimmed text itself.
            this.Model.Description = this.Model.Description.Trim();// Prevent from adding trailing whitespace in the string
            // The request class is only known at run time, so the generic
            // DispatchRequest<TRequest, TResponse> is closed over it by reflection. The overload
            // used is the first DispatchRequest with two parameters, the request and a response
            // callback; First throws if none exists.
            var type = GetSaveRequestType();
            var method =
            typeof( IDispatcherService ).GetMethods()
                                                .Where( x => x.Name == "DispatchRequest" )
                                                .First( x => x.GetParameters().Count() == 2 )
                                                .MakeGenericMethod( new[] { type, typeof( LookupEntityResponse ) } );

            // The save response is routed to this class's OnSaved, not to the onSaved argument.
            Action<LookupEntityResponse> callback= ( response ) => OnSaved( response.Entity );

            // The new request gets the model through the shared SaveEntityRequest<LookupFullDTO>
            // base class.
            var request = Activator.CreateInstance( type );
            ( (SaveEntityRequest<LookupFullDTO>)request ).Entity = this.Model;

            object[] arguments = new object[] { request,callback };

            // Invoke is given DataService as its target, so DataService must implement
            // IDispatcherService.
            method.Invoke( DataService, arguments );
        }

        /// <summary>
        /// Clears the dispatcher's cached Lookups and SiteSettings results, so later reads fetch
        /// the saved change, and then passes the entity on to the base handling.
        /// </summary>
        protected override void OnSaved( LookupFullDTO entity )
        {
            // Invalidate the dispatcher cache for calls to the Lookups service
            this.DataService.Invalidate( "LookupsClient" );

            // Invalidate the dispatcher cache for calls to the SiteSettings service
            this.DataService.Invalidate( "SiteSettingsClient" );

            base.OnSaved( entity );
        }
    }
}
