/*
 * Edits a site's item-required settings group, and only saves a field as required once the server
 * reports that all existing items already hold data for it. Navigation loads a
 * SiteSettingsUpdateDTO, either for the default site location or for a given id. It stores the DTO
 * in Model and wraps it in the nested SettingsViewModel, which the view binds to. Save writes the
 * wrapper's values back into the DTO and flags in _dirtyFields each changed setting that is being
 * switched on. It then either saves at once or first asks the server for per-field counts.
 * CheckCount compares those counts with the item total, and either continues to the base save or
 * shows a message listing the shortfalls.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// MEF exports the class under IStockModuleSettingsEditViewModel, so it is resolved through
    /// that interface. KeepAlive = false tells Prism to remove the view from its region once it is
    /// navigated away from, instead of keeping it alive.
    /// </summary>
    [Export(typeof(IStockModuleSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockModuleSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>,
                                              IStockModuleSettingsEditViewModel
    {
        /// <summary>
        /// Flags for the fields the current save is trying to make required. ValidateRequiredFields
        /// sets a field's count property to 1 when that field's setting changed to true, and leaves
        /// the rest unset. CheckCount reads this field rather than the request, so it relies on the
        /// flags from the ValidateRequiredFields call that sent the request.
        /// </summary>
        private RequiredFieldCountDTO _dirtyFields;
        /// <summary>
        /// Wrapper the view binds to. It stays null until a settings reply arrives, and Save
        /// returns early while it is unset.
        /// </summary>
        private SettingsViewModel _setting;
        #region initialise

        /// <summary>
        /// Parameterless constructor used by MEF composition. All loading happens later, in the
        /// navigation overrides.
        /// </summary>
        [ImportingConstructor]
        public StockModuleSettingsEditViewModel() : base()
        {
        }

        public SettingsViewModel Setting
        {
            get
            {
                return this._setting;
            }
            set
            {
                // This is a reference comparison, because SettingsViewModel overrides Equals but
                // not the != operator. A new wrapper built for a model with the same Id therefore
                // still notifies the view.
                if (this._setting != value)
                {
                    
                    this._setting = value;
                    this.RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// Decides whether saving needs a server check first. Only settings with IsChanged set are
        /// looked at, and UpdateBaseModel sets that flag when a value differs from the loaded one.
        /// Each of those whose BooleanValue is true marks its field in a new _dirtyFields and sets
        /// isInvalid. Turning a field off, or a null value, marks nothing. Example: if only
        /// IsSkillEnabled changed to true, SkillCount becomes 1 and the counts request is sent. If
        /// it changed to false, base.Save runs at once.
        /// </summary>
        private void ValidateRequiredFields()
        {
            // A new DTO is made on each call, so flags from an earlier attempt never carry into
            // this one.
            _dirtyFields = new RequiredFieldCountDTO();
            var isInvalid = false;
            // Model.Settings is read here, while UpdateBaseModel writes into the DTO held by the
            // wrapper. Navigation builds that wrapper from the object it has just assigned to
            // Model.
            foreach (var item in Model.Settings.Where(x => x.IsChanged))
            {
                switch (item.SettingDefinition.ReferenceCode)
                {
                        
                    // Every case has the same shape: a changed setting with a non-null true value
                    // sets its matching count flag to 1 and sets isInvalid. A setting whose
                    // reference code is not listed matches no case and never triggers the server
                    // check.
                    case SettingEnum.IsCategoryEnabled :
                            if (item.BooleanValue != null )
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.CategoryCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsChecklistEnabled  :
                            if (item.BooleanValue != null)
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.ChecklistCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsItemSizeEnabled :
                            if (item.BooleanValue != null )
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.ItemSizeCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsMainLabelEnabled  :
                            if (item.BooleanValue != null)
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.MainLabelCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsTrayCostEnabled :
                            if (item.BooleanValue != null)
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.TrayCostCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsTraySMVEnabled :
                            if (item.BooleanValue != null)
                            {
                                if (item.BooleanValue.Value )
                                {
                                    isInvalid = true;
                                    _dirtyFields.TraySMVCount = 1;
                                }
                            }
                    break;
                    case SettingEnum.IsPrintCmMarkEnabled :
                            if (item.BooleanValue != null )
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.PrintCMMarkCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;
                    case SettingEnum.IsQualityControlNumberEnabled  :
                                if (item.BooleanValue != null )
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.QualityControlNumberCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsRatingEnabled  :
                                if (item.BooleanValue != null )
                            {
                                if (item.BooleanValue.Value )
                                {
                                    _dirtyFields.RatingCount = 1;
                                    isInvalid = true;
                                }
                            }
                    break;

                    case SettingEnum.IsRecordPatientID :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value )
                                    {
                                        _dirtyFields.RecordPatientIDCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsSecondaryLabelEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value)
                                    {
                                        _dirtyFields.SecondaryLabelCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsSkillEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value )
                                    {
                                        _dirtyFields.SkillCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsSkipPackingEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.SkipPackingCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsSpecialityEnabled :
                                if (item.BooleanValue  != null )
                                {
                                    if (item.BooleanValue.Value)
                                    {
                                        _dirtyFields.SpecialityCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsSterileMethodEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value )
                                    {
                                        _dirtyFields.SterileMethodCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsTemperatureEnabled  :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value)
                                    {
                                        _dirtyFields.TemperatureCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsUserCodeEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value)
                                    {
                                        _dirtyFields.UserCodeCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsWashMethodEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if (item.BooleanValue.Value)
                                    {
                                        _dirtyFields.WashMethodCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;

                    case SettingEnum.IsWeightEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.WeightCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                    // Flag names do not always mirror setting names. Here IsInspectWashEnabled
                    // flags InspectWashAreaCount, and earlier IsPrintCmMarkEnabled flags
                    // PrintCMMarkCount. CheckCount must read the same property for each pair.
                    case SettingEnum.IsInspectWashEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.InspectWashAreaCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                    case SettingEnum.IsInspectIAPEnabled  :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.InspectIAPCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                        // Each field needs its own case here and a matching block in CheckCount. A
                        // field covered by neither is saved as required without any count check.
                        case SettingEnum.IsGIAIEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.GIAICount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                        case SettingEnum.IsPurchaseDateEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.PurchaseDateCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                        case SettingEnum.IsPurchasePriceEnabled  :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.PurchasePriceCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                        case SettingEnum.IsWasherProgramEnabled:
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.WasherProgramCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
                        case SettingEnum.IsAutoclaveProgramEnabled :
                                if (item.BooleanValue != null )
                                {
                                    if ( item.BooleanValue.Value )
                                    {
                                        _dirtyFields.AutoclaveProgramCount = 1;
                                        isInvalid = true;
                                    }
                                }
                        break;
     

                }
            }
            // isInvalid only means that at least one field is being switched on. Whether the
            // change is allowed is decided later from the server counts.
            if (isInvalid)
            {
                // The reply callback passes the server's RequiredFieldCount to CheckCount, which
                // alone decides whether base.Save runs for this attempt.
                DataService.DispatchRequest<GetRequiredFieldCountRequest, RequiredFieldCountResponse>(new GetRequiredFieldCountRequest {RequiredFields = _dirtyFields}, response => CheckCount(response.RequiredFieldCount));
            }
            else
            {
                // Nothing is being made required, so the save goes ahead without asking the server
                // for counts.
                base.Save();
            }
        }

        /// <summary>
        /// Turns the server's per-field counts into a message for the user. For each field flagged
        /// in _dirtyFields, the returned count is the number of items with valid data for that
        /// field. Any shortfall against TotalCount adds one line. Unflagged fields are ignored,
        /// even if the reply shows shortfalls for them. Example: with Skill flagged, TotalCount 120
        /// and SkillCount 115 give the line "Skill (5 invalid Items)".
        /// </summary>
        private void CheckCount(RequiredFieldCountDTO fieldCount)
        {
            // Starts empty, so an empty string at the end means every flagged field passed.
            var alertMessage = string.Empty;
             // Lines appear in the order of these blocks, not in the order of the cases in
             // ValidateRequiredFields.
             if (_dirtyFields.SpecialityCount == 1)
             {
                // A count equal to or above TotalCount passes; only strictly fewer items produce a
                // line. Example: Speciality at 40 of 40 adds nothing, while 38 of 40 adds
                // "Speciality (2 invalid Items)".
                if (fieldCount.SpecialityCount < fieldCount.TotalCount)
                {
                    alertMessage += "Speciality (" + (fieldCount.TotalCount - fieldCount.SpecialityCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
             }

            if (_dirtyFields.SkillCount == 1)
            {
                if (fieldCount.SkillCount < fieldCount.TotalCount)
                {
                    alertMessage += "Skill (" + (fieldCount.TotalCount - fieldCount.SkillCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.UserCodeCount == 1)
            {
                if (fieldCount.UserCodeCount < fieldCount.TotalCount)
                {
                    alertMessage += "User Code (" + (fieldCount.TotalCount - fieldCount.UserCodeCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.CategoryCount == 1)
            {
                if (fieldCount.CategoryCount < fieldCount.TotalCount)
                {
                    alertMessage += "Category (" + (fieldCount.TotalCount - fieldCount.CategoryCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            // The text shown is written by hand for each field, so it can differ from the flag
            // name. QualityControlNumberCount, for instance, is reported as "Quality Control".
            if (_dirtyFields.QualityControlNumberCount == 1)
            {
                if (fieldCount.QualityControlNumberCount < fieldCount.TotalCount)
                {
                    alertMessage += "Quality Control (" + (fieldCount.TotalCount - fieldCount.QualityControlNumberCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.ItemSizeCount == 1)
            {
                if (fieldCount.ItemSizeCount < fieldCount.TotalCount)
                {
                    alertMessage += "Item Size (" + (fieldCount.TotalCount - fieldCount.ItemSizeCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.WashMethodCount == 1)
            {
                if (fieldCount.WashMethodCount < fieldCount.TotalCount)
                {
                    alertMessage += "Wash Method (" + (fieldCount.TotalCount - fieldCount.WashMethodCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.TemperatureCount == 1)
            {
                if (fieldCount.TemperatureCount < fieldCount.TotalCount)
                {
                    alertMessage += "Temperature (" + (fieldCount.TotalCount - fieldCount.TemperatureCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.WeightCount == 1)
            {
                if (fieldCount.WeightCount < fieldCount.TotalCount)
                {
                    alertMessage +="Weight (" + (fieldCount.TotalCount - fieldCount.WeightCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.SterileMethodCount == 1)
            {
                if (fieldCount.SterileMethodCount < fieldCount.TotalCount)
                {
                    alertMessage += "Sterile Method (" + (fieldCount.TotalCount - fieldCount.SterileMethodCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.RatingCount == 1)
            {
                if (fieldCount.RatingCount < fieldCount.TotalCount)
                {
                    alertMessage += "Rating (" + (fieldCount.TotalCount - fieldCount.RatingCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.TraySMVCount == 1)
            {
                if (fieldCount.TraySMVCount < fieldCount.TotalCount)
                {
                    alertMessage += "Tray SMV (" + (fieldCount.TotalCount - fieldCount.TraySMVCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.TrayCostCount == 1)
            {
                if (fieldCount.TrayCostCount < fieldCount.TotalCount)
                {
                    alertMessage += "Tray Cost (" + (fieldCount.TotalCount - fieldCount.TrayCostCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            // InspectWashAreaCount is reported under a descriptive label rather than its flag
            // name. Renaming a label here changes only the message, not which count is checked.
            if (_dirtyFields.InspectWashAreaCount == 1)
            {
                if (fieldCount.InspectWashAreaCount < fieldCount.TotalCount)
                {
                    alertMessage += "Must Inspect Before Washing (" + (fieldCount.TotalCount - fieldCount.InspectWashAreaCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }
            if (_dirtyFields.InspectIAPCount == 1)
            {
                if (fieldCount.InspectIAPCount < fieldCount.TotalCount)
                {
                    alertMessage += "Must Inspect After Packing (" + (fieldCount.TotalCount - fieldCount.InspectIAPCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.SkipPackingCount == 1)
            {
                if (fieldCount.SkipPackingCount < fieldCount.TotalCount)
                {
                    alertMessage += "Skip IAP Packing (" + (fieldCount.TotalCount - fieldCount.SkipPackingCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.PrintCMMarkCount == 1)
            {
                if (fieldCount.PrintCMMarkCount < fieldCount.TotalCount)
                {
                    alertMessage += "Print CE Mark (" + (fieldCount.TotalCount - fieldCount.PrintCMMarkCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.RecordPatientIDCount == 1)
            {
                if (fieldCount.RecordPatientIDCount < fieldCount.TotalCount)
                {
                    alertMessage += "Record Patient ID (" + (fieldCount.TotalCount - fieldCount.RecordPatientIDCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.ChecklistCount == 1)
            {
                if (fieldCount.ChecklistCount < fieldCount.TotalCount)
                {
                    alertMessage += "Checklists (" + (fieldCount.TotalCount - fieldCount.ChecklistCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.MainLabelCount == 1)
            {
                if (fieldCount.MainLabelCount < fieldCount.TotalCount)
                {
                    alertMessage += "Main Label (" + (fieldCount.TotalCount - fieldCount.MainLabelCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.SecondaryLabelCount == 1)
            {
                if (fieldCount.SecondaryLabelCount < fieldCount.TotalCount)
                {
                    alertMessage += "Secondary Label (" + (fieldCount.TotalCount - fieldCount.SecondaryLabelCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.GIAICount == 1)
            {
                if (fieldCount.GIAICount < fieldCount.TotalCount)
                {
                    alertMessage += "GIAI (" + (fieldCount.TotalCount - fieldCount.GIAICount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.PurchaseDateCount == 1)
            {
                if (fieldCount.PurchaseDateCount < fieldCount.TotalCount)
                {
                    alertMessage += "Purchase Date (" + (fieldCount.TotalCount - fieldCount.PurchaseDateCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.PurchasePriceCount == 1)
            {
                if (fieldCount.PurchasePriceCount < fieldCount.TotalCount)
                {
                    alertMessage += "Purchase Price (" + (fieldCount.TotalCount - fieldCount.PurchasePriceCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.WasherProgramCount == 1)
            {
                if (fieldCount.WasherProgramCount < fieldCount.TotalCount)
                {
                    alertMessage += "Washer Program (" + (fieldCount.TotalCount - fieldCount.WasherProgramCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            if (_dirtyFields.AutoclaveProgramCount == 1)
            {
                if (fieldCount.AutoclaveProgramCount < fieldCount.TotalCount)
                {
                    alertMessage += "Autoclave Program (" + (fieldCount.TotalCount - fieldCount.AutoclaveProgramCount).ToString() + " invalid Items)" + Environment.NewLine;
                }
            }

            // The save continues only when every flagged field passed. A single shortfall blocks
            // the whole save, including the fields that passed.
            if (string.IsNullOrEmpty(alertMessage))
            {
                base.Save();
            }
            else
            {
                    // The message gives the total checked, then one line per failing field, then
                    // guidance. For example: "There were 120 Items checked.", a blank line, then
                    // "Skill (5 invalid Items)".
                    var message = "The following fields cannot be made into a required field as existing Items are not all populated with valid data." + Environment.NewLine;
                    message += "There were " + fieldCount.TotalCount.ToString() + " Items checked." + Environment.NewLine + Environment.NewLine;
                    message += alertMessage + Environment.NewLine;
                    message += "Please correct the field(s) in the Items before making them required." ;

                    // Only a notification is raised. Nothing here reverts the edited values or
                    // their IsChanged flags, so saving again after the items are corrected repeats
                    // the same check.
                    RaiseNotificationRequest("Unable to Save", message);
            }
        }
        

        /// <summary>
        /// Adds nothing to the base class's view initialisation.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Passes the navigation context and callback unchanged to the base class.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }


        /// <summary>
        /// Add mode does not start from a blank model. It calls the base first, then requests the
        /// ItemRequired settings group for the user's default site location. Unlike the edit path,
        /// it has no callback to invoke once the reply arrives.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Required Fields";
            // Make request to get Site Settings
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest { EntityId = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.ItemRequired },
                response =>
               {
                   {
                       
                       // Model is set before the wrapper is built from it. Assigning a new wrapper
                       // to Setting then notifies the view.
                       Model = response.Entity;
                       Setting = new SettingsViewModel(Model);
                   }
               });
        }

        /// <summary>
        /// A blank DTO with no settings. Setting is not touched here, so Save still returns early
        /// until a loaded reply sets a wrapper.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = (new SiteSettingsUpdateDTO() { });
        }


        /// <summary>
        /// Edit mode loads the ItemRequired group for the given id. The callback runs only after
        /// Model and Setting are set, so the base class's next step sees loaded data. If no reply
        /// arrives, the callback never runs.
        /// </summary>
        protected override void OnNavigateToViewForEditing(System.Guid id, Action callback)
        {
            Title = "Required Fields";
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest { EntityId = id, GroupType=SettingGroupEnum.ItemRequired},
                 response =>
                 {
                     Model = response.Entity;
                     Setting = new SettingsViewModel(Model);
                     callback();
                 });
        }


        /// <summary>
        /// Saving this view is tied to the ItemRequiredFieldEdit permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ItemRequiredFieldEdit;
        }
 
        /// <summary>
        /// Replaces the base save entry so validation runs first. In this class, base.Save is
        /// reached only from ValidateRequiredFields, when nothing is being switched on, or from
        /// CheckCount, when every count passed.
        /// </summary>
        public override void Save()
        {
            // Update model; nothing is saved until the settings reply has arrived.
            if (Setting == null) return;
            // Must run before ValidateRequiredFields. It copies the view's values into the DTO and
            // sets the IsChanged flags that validation filters on.
            Setting.UpdateBaseModel();
            ValidateRequiredFields();

        }

        /// <summary>
        /// Sends the whole settings DTO only when at least one setting is flagged as changed. When
        /// the reply arrives, it invalidates the data service entry named SiteSettingsClient, then
        /// hands the returned entity to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {


            // The IsChanged flags come from UpdateBaseModel. When none is set, a notification is
            // shown instead of a request, and onSaved is not called.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest { Entity = Setting.Model },
                  response =>
                  {
                      DataService.Invalidate("SiteSettingsClient");
                      onSaved(response.Entity);
                  });
            }
            else
            {
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }
        }
        #endregion // initialise

        #region Setting Class
        /// <summary>
        /// Wrapper class to expose a Model (SiteSettingsUpdateDTO) to the view.
        /// </summary>
        public sealed class SettingsViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
        {
           /// <summary>
           /// Local copy of the product-code setting's boolean. The view edits it, and only
           /// UpdateBaseModel writes it back to the DTO.
           /// </summary>
           private bool _requiredProductCode;
            /// <summary>
            /// The DTO passed in. The wrapper changes that DTO's SettingDTO objects in place.
            /// </summary>
            private SiteSettingsUpdateDTO _model;

            /// <summary>
            /// Reads the IsProductCodeVisible setting into RequiredProductCode; no other setting in
            /// the group is mirrored. That setting must hold a non-null BooleanValue, because
            /// .Value on a null nullable throws InvalidOperationException. model.Settings must also
            /// be non-null for the foreach.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                _model = model;

                foreach(var setting in model.Settings )
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case (SettingEnum.IsProductCodeVisible) :
                            // Setting the property rather than the field raises a change
                            // notification when the loaded value is true, because the field starts
                            // out false.
                            this.RequiredProductCode = setting.BooleanValue.Value;
                            break;
                    }
                }

            }

     
            /// <summary>
            /// Writes the wrapper's values back into the DTO and flags any that differ. A setting
            /// whose value is unchanged keeps its existing IsChanged state, so this method never
            /// clears a flag.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.IsProductCodeVisible:
                            CheckBool(setting, _requiredProductCode);
                            break;

                    }
                }
            }

            /// <summary>
            /// Bound by the view. It raises PropertyChanged only when the value actually changes.
            /// </summary>
            public bool RequiredProductCode
            {
                get
                {
                    return _requiredProductCode;
                }
                set
                {
                    if (_requiredProductCode != value)
                    {

                        _requiredProductCode = value;
                        RaisePropertyChanged(() => RequiredProductCode);
                    }

                }
            }




            /// <summary>
            /// All four Check helpers follow one rule: overwrite the stored value and set IsChanged
            /// only when the new value differs. Writing back an unchanged value therefore never
            /// marks a setting as changed.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true ;
                }
            }
            /// <summary>
            /// C# string != compares by value and ordinally, so a difference in case alone counts
            /// as a change, and so does null versus an empty string.
            /// </summary>
            private void CheckString(SettingDTO setting, string value)
            {
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true ;
                }
            }

            /// <summary>
            /// BooleanValue is nullable, so a stored null differs from both true and false. Writing
            /// false over null sets it to false and marks the setting changed.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true ;
                }
            }

            private void CheckDate(SettingDTO setting, DateTime value)
            {
                // DateTime equality compares exact ticks, so a difference in time of day alone
                // counts as a change.
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true ;
                }
            }

            #region Easy access

            /// <summary>
            /// Exposes the DTO passed to the constructor; DispatchSaveRequest sends this object.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Determines whether the specified object is equal to the current object.
            /// </summary>
            /// <param name="obj">The object to compare with the current object.</param>
            /// <returns>
            /// true if the specified object  is equal to the current object; otherwise, false.
            /// </returns>
            public override bool Equals(object obj)
            {
                // Equality depends only on the wrapped model's Id, so wrappers around different
                // DTO instances with the same Id compare equal. GetHashCode uses the same Id,
                // which keeps the two consistent when wrappers are used as hash keys.
                var result = obj as SettingsViewModel;
                if (result != null)
                {
                    return _model.Id.Equals(result._model.Id);
                }
                return false;
            }

            /// <summary>
            /// Serves as a hash function for a particular type. 
            /// </summary>
            /// <returns>
            /// A hash code for the current <see cref="T:System.Object"/>.
            /// </returns>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }

            #endregion
        }
        #endregion Setting Class

    }
}
