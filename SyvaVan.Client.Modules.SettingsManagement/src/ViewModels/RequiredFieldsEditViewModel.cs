/*
 * Lets a user choose which item fields a site requires, shown as a set of checkboxes over the
 * required-field group of site settings. The outer view model loads a SiteSettingsUpdateDTO
 * through DataService, stores it as Model, and wraps that same instance in the nested
 * SettingsViewModel, whose bool properties are what the checkboxes bind to. Save copies the
 * checkbox state back into the DTO. ValidateRequiredFields then sends a count request for each
 * field being switched on, and CheckCount either refuses with a message or goes on into base.Save.
 * DispatchSaveRequest is the override that sends the edited DTO and invalidates the cached client
 * settings. _dirtyFields carries the request flags from ValidateRequiredFields to CheckCount
 * across that asynchronous round trip.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
  /// <summary>
  /// MEF exports the class under IRequiredFieldsEditViewModel, so it is obtained through that
  /// interface. KeepAlive = false tells Prism to remove the view from its region once it is
  /// navigated away from, rather than keeping it alive in the region.
  /// </summary>
  [Export(typeof(IRequiredFieldsEditViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public class RequiredFieldsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>,
                                                    IRequiredFieldsEditViewModel
  {
    /// <summary>
    /// Holds one bool per required-field setting, copied from the site's settings DTO, and binds
    /// those bools to the checkboxes. The DTO changes only when UpdateBaseModel is called.
    /// </summary>
    public sealed class SettingsViewModel : NotificationObject
    {
      /// <summary>
      /// This is the same DTO instance the outer Model holds after a load. The constructor reads
      /// from its Settings and UpdateBaseModel writes into those same SettingDTO objects, so the
      /// settings list is never copied.
      /// </summary>
      private SiteSettingsUpdateDTO _model;
      /// <summary>
      /// Each backing field starts as false, so a required-field setting that is absent from
      /// model.Settings shows as an unchecked box. UpdateBaseModel reads these fields directly
      /// rather than through the properties, which gives the same values.
      /// </summary>
      private bool _isSpeciality;
      private bool _isUserCode;
      private bool _isQualityControl;
      private bool _isSterileMethod;
      private bool _isTemperature;
      private bool _isItemSize;
      private bool _isPackSMV;
      private bool _isPackCost;
      private bool _isCategory;
      private bool _isSkill;
      private bool _isWashMethod;
      private bool _isSkipPacking;
      private bool _isPrintCEMark;
      private bool _isRecordPatientId;
      private bool _isChecklist;
      private bool _isMainLabel;
      private bool _isSecondaryLabel;
      private bool _isHeavyLabel;
      private bool _isPriorityLabel;
      private bool _isMissingItemsLabel;
      private bool _isFreeFormatLabel;
      private bool _isRating;
      private bool _isWeight;
      private bool _isInspectWashArea;
      private bool _isInspectIAP;
      private bool _isGIAI;
      private bool _isPurchaseDate;
      private bool _isPurchasePrice;
      private bool _isWasherProgram;
      private bool _isAutoclaveProgram;


      /// <summary>
      /// Reads BooleanValue.Value for every setting with a known code, so each of those settings
      /// must arrive with a boolean value. Codes that are not listed are skipped and never written
      /// back.
      /// </summary>
      public SettingsViewModel(SiteSettingsUpdateDTO model)
      {
        // Both model and model.Settings must be non-null, because the loop below enumerates
        // Settings straight away. The wrappers in this document are built only inside load
        // callbacks, over response.Entity.
        _model = model;

        // Setting order does not matter. If the same reference code appeared twice, the later
        // entry's value would win here, and UpdateBaseModel would then write that one value into
        // both entries.
        foreach (var setting in model.Settings)
        {
          // Assigning through the properties raises PropertyChanged, but nothing can have
          // subscribed yet inside the constructor. A value of false raises nothing at all, because
          // it equals the field's default.
          switch (setting.SettingDefinition.ReferenceCode)
          {
            case SettingEnum.CategoryMandatory:
              // Nullable Value throws InvalidOperationException when BooleanValue is null. In the
              // load callbacks Model has already been replaced at that point, but the Setting
              // assignment is never reached.
              CategoryValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.CheckListOn:
              CheckListValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.ItemSizeMandatory:
              ItemSizeValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.MainLabelsRequired:
              MainLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PackingCostMandatory:
              PackCostValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PackingSMVMandatory:
              PackSMVValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PrintCEMark:
              PrintCEMarkValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.QualityControlNumberMandatory:
              QualityControlValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.RatingMandatory:
              RatingValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.RecordPatientIDOn:
              RecordPatientIDValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.SecondaryLabelsRequired:
              SecondaryLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.HeavyLabelsRequired:
              HeavyLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PriorityLabelsRequired:
              PriorityLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.MissingItemsLabelsRequired:
              MissingItemsLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.FreeFormatLabelsRequired:
              FreeFormatLabelsValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.SkillMandatory:
              SkillValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.SkipPackingMandatory:
              SkipPackingValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.SpecialityMandatory:
              SpecialityValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.SterileMethodMandatory:
              SterileMethodValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.TemperatureMandatory:
              TemperatureValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.UserCodeMandatory:
              UserCodeValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.WashMethodMandatory:
              WashMethodValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.WeightMandatory:
              WeightValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.InspectWashAreaMandatory:
              InspectWashAreaValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.InspectIAPMandatory:
              InspectIAPValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.GIAIMandatory:
              GIAIValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PackPurchaseDateMandatory:
              PurchaseDateValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.PackPurchasePriceMandatory:
              PurchasePriceValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.WasherProgramMandatory:
              WasherProgramValue = setting.BooleanValue.Value;
              break;
            case SettingEnum.AutoclaveProgramMandatory:
              AutoclaveProgramValue = setting.BooleanValue.Value;
              break;

          }
        }
      }

      /// <summary>
      /// Copies the checkbox values back into the same setting objects and marks only the ones that
      /// actually changed. The switch must cover the same codes as the constructor, or a checkbox
      /// edit is silently lost.
      /// </summary>
      public void UpdateBaseModel()
      {
        // Walks the same SettingDTO objects the constructor read. Entries whose code has no case
        // are left untouched. An entry already marked IsChanged by an earlier pass keeps that
        // flag, since CheckBool only ever sets it to true.
        foreach (var setting in _model.Settings)
        {
          switch (setting.SettingDefinition.ReferenceCode)
          {
            case SettingEnum.CategoryMandatory:
              // Example: Category was loaded as false and the user ticks it, so _isCategory is
              // true. CheckBool finds a difference, and the entry gets BooleanValue true and
              // IsChanged true. Ticking and then unticking before Save leaves _isCategory false,
              // so the entry is neither changed nor marked.
              CheckBool(setting, _isCategory);
              break;
            case SettingEnum.CheckListOn:
              CheckBool(setting, _isChecklist);
              break;
            case SettingEnum.ItemSizeMandatory:
              CheckBool(setting, _isItemSize);
              break;
            case SettingEnum.MainLabelsRequired:
              CheckBool(setting, _isMainLabel);
              break;
            case SettingEnum.PackingCostMandatory:
              CheckBool(setting, _isPackCost);
              break;
            case SettingEnum.PackingSMVMandatory:
              CheckBool(setting, _isPackSMV);
              break;
            case SettingEnum.PrintCEMark:
              CheckBool(setting, _isPrintCEMark);
              break;
            case SettingEnum.QualityControlNumberMandatory:
              CheckBool(setting, _isQualityControl);
              break;
            case SettingEnum.RatingMandatory:
              CheckBool(setting, _isRating);
              break;
            case SettingEnum.RecordPatientIDOn:
              CheckBool(setting, _isRecordPatientId);
              break;
            case SettingEnum.SecondaryLabelsRequired:
              CheckBool(setting, _isSecondaryLabel);
              break;
            case SettingEnum.HeavyLabelsRequired:
              CheckBool(setting, _isHeavyLabel);
              break;
            case SettingEnum.PriorityLabelsRequired:
              CheckBool(setting, _isPriorityLabel);
              break;
            case SettingEnum.MissingItemsLabelsRequired:
              CheckBool(setting, _isMissingItemsLabel);
              break;
            case SettingEnum.FreeFormatLabelsRequired:
              CheckBool(setting, _isFreeFormatLabel);
              break;
            case SettingEnum.SkillMandatory:
              CheckBool(setting, _isSkill);
              break;
            case SettingEnum.SkipPackingMandatory:
              CheckBool(setting, _isSkipPacking);
              break;
            case SettingEnum.SpecialityMandatory:
              CheckBool(setting, _isSpeciality);
              break;
            case SettingEnum.SterileMethodMandatory:
              CheckBool(setting, _isSterileMethod);
              break;
            case SettingEnum.TemperatureMandatory:
              CheckBool(setting, _isTemperature);
              break;
            case SettingEnum.UserCodeMandatory:
              CheckBool(setting, _isUserCode);
              break;
            case SettingEnum.WashMethodMandatory:
              CheckBool(setting, _isWashMethod);
              break;
            case SettingEnum.WeightMandatory:
              CheckBool(setting, _isWeight);
              break;
            case SettingEnum.InspectWashAreaMandatory:
              CheckBool(setting, _isInspectWashArea);
              break;
            case SettingEnum.InspectIAPMandatory:
              CheckBool(setting, _isInspectIAP);
              break;
            case SettingEnum.GIAIMandatory:
              CheckBool(setting, _isGIAI);
              break;
            case SettingEnum.PackPurchaseDateMandatory:
              CheckBool(setting, _isPurchaseDate);
              break;
            case SettingEnum.PackPurchasePriceMandatory:
              CheckBool(setting, _isPurchasePrice);
              break;
            case SettingEnum.WasherProgramMandatory:
              CheckBool(setting, _isWasherProgram);
              break;
            case SettingEnum.AutoclaveProgramMandatory:
              CheckBool(setting, _isAutoclaveProgram);
              break;
          }
        }
        
      }
      /// <summary>
      /// Every bool property below follows this pattern. The equality test means a binding that
      /// writes back the value it already holds raises no event. The lambda form of
      /// RaisePropertyChanged takes the name from the expression, so renaming the property keeps
      /// the notification in step. The setters change only the wrapper; the DTO sees the new value
      /// when UpdateBaseModel runs.
      /// </summary>
      public bool SpecialityValue
      {
        get { return _isSpeciality; }
        set
        {
          if (_isSpeciality != value)
          {
            _isSpeciality = value;
            // Raised only after the field is assigned, so a handler that reads SpecialityValue
            // already sees the new value.
            this.RaisePropertyChanged(() => SpecialityValue);
          }
        }
      }

      public bool UserCodeValue
      {
        get { return _isUserCode; }
        set
        {
          if (_isUserCode != value)
          {
            _isUserCode = value;
            this.RaisePropertyChanged(() => UserCodeValue);
          }
        }
      }

      public bool QualityControlValue
      {
        get { return _isQualityControl; }
        set
        {
          if (_isQualityControl != value)
          {
            _isQualityControl = value;
            this.RaisePropertyChanged(() => QualityControlValue);
          }
        }
      }

      public bool SterileMethodValue
      {
        get { return _isSterileMethod; }
        set
        {
          if (_isSterileMethod != value)
          {
            _isSterileMethod = value;
            this.RaisePropertyChanged(() => SterileMethodValue);
          }
        }
      }

      public bool TemperatureValue
      {
        get { return _isTemperature; }
        set
        {
          if (_isTemperature != value)
          {
            _isTemperature = value;
            this.RaisePropertyChanged(() => TemperatureValue);
          }
        }
      }

      public bool ItemSizeValue
      {
        get { return _isItemSize; }
        set
        {
          if (_isItemSize != value)
          {
            _isItemSize = value;
            this.RaisePropertyChanged(() => ItemSizeValue);
          }
        }
      }

      public bool PackSMVValue
      {
        get { return _isPackSMV; }
        set
        {
          if (_isPackSMV != value)
          {
            _isPackSMV = value;
            this.RaisePropertyChanged(() => PackSMVValue);
          }
        }
      }

      public bool PackCostValue
      {
        get { return _isPackCost; }
        set
        {
          if (_isPackCost != value)
          {
            _isPackCost = value;
            this.RaisePropertyChanged(() => PackCostValue);
          }
        }
      }

      public bool CategoryValue
      {
        get { return _isCategory; }
        set
        {
          if (_isCategory != value)
          {
            _isCategory = value;
            this.RaisePropertyChanged(() => CategoryValue);
          }
        }
      }

      public bool SkillValue
      {
        get { return _isSkill; }
        set
        {
          if (_isSkill != value)
          {
            _isSkill = value;
            this.RaisePropertyChanged(() => SkillValue);
          }
        }
      }

      public bool WashMethodValue
      {
        get { return _isWashMethod; }
        set
        {
          if (_isWashMethod != value)
          {
            _isWashMethod = value;
            this.RaisePropertyChanged(() => WashMethodValue);
          }
        }
      }

      public bool SkipPackingValue
      {
        get { return _isSkipPacking; }
        set
        {
          if (_isSkipPacking != value)
          {
            _isSkipPacking = value;
            this.RaisePropertyChanged(() => SkipPackingValue);
          }
        }
      }

      public bool PrintCEMarkValue
      {
        get { return _isPrintCEMark; }
        set
        {
          if (_isPrintCEMark != value)
          {
            _isPrintCEMark = value;
            this.RaisePropertyChanged(() => PrintCEMarkValue);
          }
        }
      }

      public bool RecordPatientIDValue
      {
        get { return _isRecordPatientId; }
        set
        {
          if (_isRecordPatientId != value)
          {
            _isRecordPatientId = value;
            this.RaisePropertyChanged(() => RecordPatientIDValue);
          }
        }
      }

      public bool CheckListValue
      {
        get { return _isChecklist; }
        set
        {
          if (_isChecklist != value)
          {
            _isChecklist = value;
            this.RaisePropertyChanged(() => CheckListValue);
          }
        }
      }

      public bool MainLabelsValue
      {
        get { return _isMainLabel; }
        set
        {
          if (_isMainLabel != value)
          {
            _isMainLabel = value;
            this.RaisePropertyChanged(() => MainLabelsValue);
          }
        }
      }

      public bool SecondaryLabelsValue
      {
        get { return _isSecondaryLabel; }
        set
        {
          if (_isSecondaryLabel != value)
          {
            _isSecondaryLabel = value;
            this.RaisePropertyChanged(() => SecondaryLabelsValue);
          }
        }
      }

      public bool HeavyLabelsValue
      {
        get { return _isHeavyLabel; }
        set
        {
          if (_isHeavyLabel != value)
          {
            _isHeavyLabel = value;
            this.RaisePropertyChanged(() => HeavyLabelsValue);
          }
        }
      }

      public bool PriorityLabelsValue
      {
        get { return _isPriorityLabel; }
        set
        {
          if (_isPriorityLabel != value)
          {
            _isPriorityLabel = value;
            this.RaisePropertyChanged(() => PriorityLabelsValue);
          }
        }
      }

      public bool MissingItemsLabelsValue
      {
        get { return _isMissingItemsLabel; }
        set
        {
          if (_isMissingItemsLabel != value)
          {
            _isMissingItemsLabel = value;
            this.RaisePropertyChanged(() => MissingItemsLabelsValue);
          }
        }
      }

      public bool FreeFormatLabelsValue
      {
        get { return _isFreeFormatLabel; }
        set
        {
          if (_isFreeFormatLabel != value)
          {
            _isFreeFormatLabel = value;
            this.RaisePropertyChanged(() => FreeFormatLabelsValue);
          }
        }
      }

      public bool RatingValue
      {
        get { return _isRating; }
        set
        {
          if (_isRating != value)
          {
            _isRating = value;
            this.RaisePropertyChanged(() => RatingValue);
          }
        }
      }

      public bool WeightValue
      {
        get { return _isWeight; }
        set
        {
          if (_isWeight != value)
          {
            _isWeight = value;
            this.RaisePropertyChanged(() => WeightValue);
          }
        }
      }

      public bool InspectWashAreaValue
      {
        get { return _isInspectWashArea; }
        set
        {
          if (_isInspectWashArea != value)
          {
            _isInspectWashArea = value;
            this.RaisePropertyChanged(() => InspectWashAreaValue);
          }
        }
      }

      public bool InspectIAPValue
      {
        get { return _isInspectIAP; }
        set
        {
          if (_isInspectIAP != value)
          {
            _isInspectIAP = value;
            this.RaisePropertyChanged(() => InspectIAPValue);
          }
        }
      }

      public bool GIAIValue
      {
        get { return _isGIAI; }
        set
        {
          if (_isGIAI != value)
          {
            _isGIAI = value;
            this.RaisePropertyChanged(() => GIAIValue);
          }
        }
      }

      public bool PurchaseDateValue
      {
        get { return _isPurchaseDate; }
        set
        {
          if (_isPurchaseDate != value)
          {
            _isPurchaseDate = value;
            this.RaisePropertyChanged(() => PurchaseDateValue);
          }
        }
      }

      public bool PurchasePriceValue
      {
        get { return _isPurchasePrice; }
        set
        {
          if (_isPurchasePrice != value)
          {
            _isPurchasePrice = value;
            this.RaisePropertyChanged(() => PurchasePriceValue);
          }
        }
      }

      /// <summary>
      /// The wrapper holds and writes back this value and AutoclaveProgramValue whatever
      /// ShowMachineProgramFields returns; nothing in the wrapper consults that flag.
      /// </summary>
      public bool WasherProgramValue
      {
        get { return _isWasherProgram; }
        set
        {
          if (_isWasherProgram != value)
          {
            _isWasherProgram = value;
            this.RaisePropertyChanged(() => WasherProgramValue);
          }
        }
      }

      public bool AutoclaveProgramValue
      {
        get { return _isAutoclaveProgram; }
        set
        {
          if (_isAutoclaveProgram != value)
          {
            _isAutoclaveProgram = value;
            this.RaisePropertyChanged(() => AutoclaveProgramValue);
          }
        }
      }

      /// <summary>
      /// Writes the value and sets IsChanged only when it differs from what the setting holds. Like
      /// the other Check helpers, it never clears IsChanged, so a flag set once stays set on that
      /// DTO.
      /// </summary>
      private void CheckNumeric(SettingDTO setting, double value)
      {
        if (setting.NumberValue != value)
        {
          setting.NumberValue = value;
          setting.IsChanged = true;
        }
      }

      /// <summary>
      /// Follows the same rule for text. String inequality is ordinal, so a change in letter case
      /// alone counts as a change and marks the setting.
      /// </summary>
      private void CheckString(SettingDTO setting, string value)
      {
        if (setting.TextValue != value)
        {
          setting.TextValue = value;
          setting.IsChanged = true;
        }
      }

      /// <summary>
      /// Comparing a nullable bool with a bool is false when the stored value is null, so a null
      /// setting is always written and marked as changed.
      /// </summary>
      private void CheckBool(SettingDTO setting, bool value)
      {
        if (setting.BooleanValue != value)
        {
          // Example: a stored true against an unticked box differs, so the entry becomes false and
          // is marked. A stored false against an unticked box is equal, so nothing is touched.
          setting.BooleanValue = value;
          setting.IsChanged = true;
        }
      }

      /// <summary>
      /// Follows the same rule for dates. DateTime comparison is by ticks, so two values that
      /// differ only in time of day still count as changed.
      /// </summary>
      private void CheckDate(SettingDTO setting, DateTime value)
      {
        if (setting.DateValue != value)
        {
          setting.DateValue = value;
          setting.IsChanged = true;
        }
      }

      /// <summary>
      /// Read-only access to the wrapped DTO. DispatchSaveRequest sends this object, which is the
      /// same one UpdateBaseModel has just written into.
      /// </summary>
      public SiteSettingsUpdateDTO Model { get { return _model; } }

      /// <summary>
      /// Two wrappers count as equal when they wrap settings with the same Id, whatever their
      /// checkbox states. This keeps the Setting setter from raising a change when a reload returns
      /// the same site.
      /// </summary>
      public override bool Equals(object obj)
      {
        // An argument that is not a SettingsViewModel, including null, yields null from the as
        // cast and so gives false.
        var viewModel = obj as SettingsViewModel;
        return viewModel != null &&
               _model.Id.Equals(viewModel._model.Id);
      }

      /// <summary>
      /// Hashes the same Id that Equals compares, so two wrappers that count as equal always
      /// produce the same hash code.
      /// </summary>
      public override int GetHashCode()
      {
        return _model.Id.GetHashCode();
      }
    }

    private readonly ISettingsManagementDataService _settingsManDataService;
    /// <summary>
    /// Holds the request flags from the last validation, and CheckCount reads them when the
    /// response arrives. It is replaced on every Save.
    /// </summary>
    private RequiredFieldCountDTO _dirtyFields;
    private string _registrationBodyLabelText;
    /// <summary>
    /// Stays null until a load response arrives; Save tests it before doing anything.
    /// </summary>
    private SettingsViewModel _setting;
    /// <summary>
    /// Read on each navigation to fetch the RegistrationBody text used in the caption.
    /// </summary>
    private readonly ISettingsService _settingsService;

    /// <summary>
    /// MEF supplies both services through this constructor. The inherited members used below, such
    /// as DataService and AuthorizationService, are not set here.
    /// </summary>
    [ImportingConstructor]
    public RequiredFieldsEditViewModel(ISettingsManagementDataService settingsManDataService, ISettingsService settingsService)
    {
      _settingsManDataService = settingsManDataService;
      _settingsService = settingsService;
    }

    public string RegistrationBodyLabelText
    {
      get
      {
        // Builds the caption for the CE-mark checkbox from the site's RegistrationBody setting. It
        // reads "Print  Marking" until OnNavigatedToView has loaded that setting.
        return "Print " + _registrationBodyLabelText + " Marking";
      }
    }

    /// <summary>
    /// Reads AuthorizationService on every get and raises no change notification, so a bound view
    /// takes the value it finds when the binding is evaluated.
    /// </summary>
    public bool ShowMachineProgramFields
    {
      get
      {
        return AuthorizationService.HasMachineProgramFunction;
      }
    }

    /// <summary>
    /// The checkboxes bind through this property, so assigning a new wrapper after a load moves
    /// every checkbox onto the new wrapper's values.
    /// </summary>
    public SettingsViewModel Setting
    {
      get { return _setting; }
      set
      {
        if (_setting != value)
        {
          _setting = value;
          this.RaisePropertyChanged(() => Setting);
        }
      }
    }

    /// <summary>
    /// Builds the list of settings that are being switched on in this save, and asks the server to
    /// count the existing items against only those. A setting left alone or switched off is never
    /// sent, so turning a requirement off never needs the server check.
    /// </summary>
    private void ValidateRequiredFields()
    {
      // A new object is created on every call, so flags from an earlier, refused save never carry
      // into this one.
      _dirtyFields = new RequiredFieldCountDTO();
      // Becomes true as soon as one setting is being switched on. Below, it decides between a
      // server round trip and an immediate save.
      bool isDirty = false;

      // Relies on UpdateBaseModel having run first, because IsChanged is set only when a checkbox
      // value differs from the stored value.
      foreach (var item in Model.Settings.Where(x => x.IsChanged))
      {
        // Example: Speciality was false and is now ticked, and Weight was true and is now
        // unticked. Both entries have IsChanged. Speciality sets SpecialityCount to 1 and isDirty;
        // Weight is now false, so it adds nothing; the request asks only about Speciality. Codes
        // with no case here, such as HeavyLabelsRequired or PriorityLabelsRequired, pass through
        // the switch without setting any flag.
        switch (item.SettingDefinition.ReferenceCode)
        {
          case SettingEnum.CategoryMandatory:
            // A changed setting whose BooleanValue is null, or false, is not sent, since only a
            // newly required field can be broken by existing items.
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                // A count of 1 in the request means "check this field". Every other count stays at
                // its default and is ignored by the server request and by CheckCount.
                _dirtyFields.CategoryCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.CheckListOn:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.ChecklistCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.ItemSizeMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.ItemSizeCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.MainLabelsRequired:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.MainLabelCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.PackingCostMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                // The PackingCostMandatory setting maps to the TrayCostCount flag, which
                // CheckCount reports as "Tray Cost". Renaming either side means changing both
                // places.
                _dirtyFields.TrayCostCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.PackingSMVMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                isDirty = true;
                // Here the flag is set after isDirty, the reverse of the other cases; the order
                // has no effect. PackingSMVMandatory maps to TraySMVCount, which CheckCount
                // reports as "Tray SMV".
                _dirtyFields.TraySMVCount = 1;
              }
            }
            break;
          case SettingEnum.PrintCEMark:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                // PrintCEMark maps to the PrintCMMarkCount flag, which is spelled differently from
                // the setting code; CheckCount reads that same property.
                _dirtyFields.PrintCMMarkCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.QualityControlNumberMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.QualityControlNumberCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.RatingMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.RatingCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.RecordPatientIDOn:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.RecordPatientIDCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.SecondaryLabelsRequired:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.SecondaryLabelCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.SkillMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.SkillCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.SkipPackingMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.SkipPackingCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.SpecialityMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.SpecialityCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.SterileMethodMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.SterileMethodCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.TemperatureMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.TemperatureCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.UserCodeMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.UserCodeCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.WashMethodMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.WashMethodCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.WeightMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.WeightCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.InspectWashAreaMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                // InspectWashAreaMandatory and, below, InspectIAPMandatory are reported by
                // CheckCount as "Must Inspect Before Washing" and "Must Inspect After Packing".
                _dirtyFields.InspectWashAreaCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.InspectIAPMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.InspectIAPCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.GIAIMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.GIAICount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.PackPurchaseDateMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.PurchaseDateCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.PackPurchasePriceMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.PurchasePriceCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.WasherProgramMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.WasherProgramCount = 1;
                isDirty = true;
              }
            }
            break;
          case SettingEnum.AutoclaveProgramMandatory:
            if (item.BooleanValue.HasValue)
            {
              if (item.BooleanValue.Value)
              {
                _dirtyFields.AutoclaveProgramCount = 1;
                isDirty = true;
              }
            }
            break;
        }
      }

      // When nothing is being made required, the save goes ahead at once and no server call is
      // made.
      if (isDirty)
      {
        // The call returns at once and ValidateRequiredFields ends with no save dispatched.
        // Whether anything is saved is decided only when the callback hands the response's
        // RequiredFieldCount, with its per-field counts and TotalCount, to CheckCount.
        DataService.DispatchRequest<GetRequiredFieldCountRequest, RequiredFieldCountResponse>(
          new GetRequiredFieldCountRequest { RequiredFields = _dirtyFields }, 
          response => CheckCount(response.RequiredFieldCount));
      }
      else
      {
        // With no field being switched on, existing items cannot break a new requirement.
        // Switch-offs therefore go straight to the base save with no server check.
        base.Save();
      }
    }

    /// <summary>
    /// Runs in the server's response callback, so the save happens, or is refused, only after the
    /// counts come back. A field fails when fewer items hold a valid value than were checked.
    /// Example: TotalCount 120 and SpecialityCount 117 give "Speciality (3 invalid Items)".
    /// </summary>
    private void CheckCount(RequiredFieldCountDTO fieldCount)
    {
      // Collects one line per failed field, each ending in a newline. The lines follow the fixed
      // order of the tests below, not the order of the settings.
      string failedFields = string.Empty;
      // Every test first checks the matching flag in _dirtyFields, so a count from the server for
      // a field that was not asked about can never block the save.
      if (_dirtyFields.SpecialityCount == 1 && fieldCount.SpecialityCount < fieldCount.TotalCount)
      {
        // Each test compares the field's count with TotalCount. So when the server reports
        // TotalCount 0 and zero counts, no less-than test holds and the save goes ahead.
        failedFields += "Speciality (" + (fieldCount.TotalCount - fieldCount.SpecialityCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.SkillCount == 1 && fieldCount.SkillCount < fieldCount.TotalCount)
      {
        failedFields += "Skill (" + (fieldCount.TotalCount - fieldCount.SkillCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.UserCodeCount == 1 && fieldCount.UserCodeCount < fieldCount.TotalCount)
      {
        failedFields += "User Code (" + (fieldCount.TotalCount - fieldCount.UserCodeCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.CategoryCount == 1 && fieldCount.CategoryCount < fieldCount.TotalCount)
      {
        // Category uses the same form. For example, TotalCount 50 with CategoryCount 48 adds
        // "Category (2 invalid Items)".
        failedFields += "Category (" + (fieldCount.TotalCount - fieldCount.CategoryCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.QualityControlNumberCount == 1 && fieldCount.QualityControlNumberCount < fieldCount.TotalCount)
      {
        failedFields += "Quality Control (" + (fieldCount.TotalCount - fieldCount.QualityControlNumberCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.ItemSizeCount == 1 && fieldCount.ItemSizeCount < fieldCount.TotalCount)
      {
        failedFields += "Item Size (" + (fieldCount.TotalCount - fieldCount.ItemSizeCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.WashMethodCount == 1 && fieldCount.WashMethodCount < fieldCount.TotalCount)
      {
        failedFields += "Wash Method (" + (fieldCount.TotalCount - fieldCount.WashMethodCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.TemperatureCount == 1 && fieldCount.TemperatureCount < fieldCount.TotalCount)
      {
        failedFields += "Temperature (" + (fieldCount.TotalCount - fieldCount.TemperatureCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.WeightCount == 1 && fieldCount.WeightCount < fieldCount.TotalCount)
      {
        failedFields += "Weight (" + (fieldCount.TotalCount - fieldCount.WeightCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.SterileMethodCount == 1 && fieldCount.SterileMethodCount < fieldCount.TotalCount)
      {
        failedFields += "Sterile Method (" + (fieldCount.TotalCount - fieldCount.SterileMethodCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.RatingCount == 1 && fieldCount.RatingCount < fieldCount.TotalCount)
      {
        failedFields += "Rating (" + (fieldCount.TotalCount - fieldCount.RatingCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.TraySMVCount == 1 && fieldCount.TraySMVCount < fieldCount.TotalCount)
      {
        failedFields += "Tray SMV (" + (fieldCount.TotalCount - fieldCount.TraySMVCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.TrayCostCount == 1 && fieldCount.TrayCostCount < fieldCount.TotalCount)
      {
        failedFields += "Tray Cost (" + (fieldCount.TotalCount - fieldCount.TrayCostCount) + " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.InspectWashAreaCount == 1 && fieldCount.InspectWashAreaCount < fieldCount.TotalCount)
      {
        failedFields += "Must Inspect Before Washing (" + (fieldCount.TotalCount - fieldCount.InspectWashAreaCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.InspectIAPCount == 1 && fieldCount.InspectIAPCount < fieldCount.TotalCount)
      {
        failedFields += "Must Inspect After Packing (" + (fieldCount.TotalCount - fieldCount.InspectIAPCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.SkipPackingCount == 1 && fieldCount.SkipPackingCount < fieldCount.TotalCount)
      {
        // The SkipPackingMandatory setting is reported under the text "Skip IAP Packing".
        failedFields += "Skip IAP Packing (" + (fieldCount.TotalCount - fieldCount.SkipPackingCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.PrintCMMarkCount == 1 && fieldCount.PrintCMMarkCount < fieldCount.TotalCount)
      {
        failedFields += "Print CE Mark (" + (fieldCount.TotalCount - fieldCount.PrintCMMarkCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.RecordPatientIDCount == 1 && fieldCount.RecordPatientIDCount < fieldCount.TotalCount)
      {
        failedFields += "Record Patient ID (" + (fieldCount.TotalCount - fieldCount.RecordPatientIDCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      // The CheckListOn setting is reported as "Checklists".
      if (_dirtyFields.ChecklistCount == 1 && fieldCount.ChecklistCount < fieldCount.TotalCount)
      {
        failedFields += "Checklists (" + (fieldCount.TotalCount - fieldCount.ChecklistCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.MainLabelCount == 1 && fieldCount.MainLabelCount < fieldCount.TotalCount)
      {
        failedFields += "Main Label (" + (fieldCount.TotalCount - fieldCount.MainLabelCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.SecondaryLabelCount == 1 && fieldCount.SecondaryLabelCount < fieldCount.TotalCount)
      {
        failedFields += "Secondary Label (" + (fieldCount.TotalCount - fieldCount.SecondaryLabelCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.GIAICount == 1 && fieldCount.GIAICount < fieldCount.TotalCount)
      {
        failedFields += "GIAI (" + (fieldCount.TotalCount - fieldCount.GIAICount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.PurchaseDateCount == 1 && fieldCount.PurchaseDateCount < fieldCount.TotalCount)
      {
        failedFields += "Purchase Date (" + (fieldCount.TotalCount - fieldCount.PurchaseDateCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.PurchasePriceCount == 1 && fieldCount.PurchasePriceCount < fieldCount.TotalCount)
      {
        failedFields += "Purchase Price (" + (fieldCount.TotalCount - fieldCount.PurchasePriceCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.WasherProgramCount == 1 && fieldCount.WasherProgramCount < fieldCount.TotalCount)
      {
        failedFields += "Washer Program (" + (fieldCount.TotalCount - fieldCount.WasherProgramCount) +
                        " invalid Items)" + Environment.NewLine;
      }
      if (_dirtyFields.AutoclaveProgramCount == 1 && fieldCount.AutoclaveProgramCount < fieldCount.TotalCount)
      {
        failedFields += "Autoclave Program (" + (fieldCount.TotalCount - fieldCount.AutoclaveProgramCount) +
                        " invalid Items)" + Environment.NewLine;
      }

      // An empty list means every requested field is already filled on all items, and the normal
      // save path runs.
      if (string.IsNullOrEmpty(failedFields))
      {
        // This runs inside the DispatchRequest callback, so here the base save starts from the
        // response path rather than from the original Save call.
        base.Save();
      }
      else
      {
        // Nothing is saved in this branch. The model keeps its IsChanged flags, so the user can
        // fix the items and press Save again.
        string message = "The following fields cannot be made into a required field as existing Items are not all populated with valid data." + Environment.NewLine;
        // Example: TotalCount 120 with Speciality at 117 and Weight at 118 gives the header line,
        // then "There were 120 Items checked.", then a blank line. "Speciality (3 invalid Items)"
        // and "Weight (2 invalid Items)" follow, then another blank line and the closing request.
        message += "There were " + fieldCount.TotalCount + " Items checked." + Environment.NewLine + Environment.NewLine;
        message += failedFields + Environment.NewLine;
        message += "Please correct the field(s) in the Items before making them required.";
        // The title and message go to the user through the inherited notification request. This
        // method then returns and nothing is dispatched.
        RaiseNotificationRequest("Unable to Save", message);
      }
    }

    /// <summary>
    /// Adds nothing to the base behaviour; loading happens in the navigation overrides instead.
    /// </summary>
    protected override void InitViewData()
    {
      base.InitViewData();
    }

    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      // Loaded before the base navigation, and raised explicitly, because the label getter has no
      // change notification of its own.
      _registrationBodyLabelText = _settingsService.GetStringSetting(SettingEnum.RegistrationBody);
      this.RaisePropertyChanged(() => RegistrationBodyLabelText);
      base.OnNavigatedToView(navigationContext, callback);
    }

    /// <summary>
    /// Runs the base step first and then loads. Unlike the editing path it receives no callback, so
    /// nothing here waits for the response before returning.
    /// </summary>
    protected override void OnNavigateToViewForAdding()
    {
      base.OnNavigateToViewForAdding();

      // Set before the request goes out, so the title does not wait for the response.
      Title = "Required Fields";

      // Adding mode still loads the existing settings of the user's default site, because required
      // fields belong to the site and are never created new.
      DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
        new GetSiteSettingsUpdateRequest { EntityId = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.RequiredField }, 
        response =>
      {
        // Replaces the placeholder that CreateDefaultModel set.
        Model = response.Entity;
        // The wrapper is built over the same DTO instance as Model, so UpdateBaseModel changes the
        // object that is saved.
        Setting = new SettingsViewModel(Model);
      });
    }

    /// <summary>
    /// Setting stays null while only this placeholder exists, so Save returns at its first line
    /// until a load response arrives.
    /// </summary>
    protected override void CreateDefaultModel()
    {
      // This placeholder has no Settings, and is replaced when the load request returns.
      Model = new SiteSettingsUpdateDTO();
    }

    /// <summary>
    /// Loads the site whose id came with the navigation, not the user's default site. It uses the
    /// same RequiredField group as the adding path.
    /// </summary>
    protected override void OnNavigateToViewForEditing(Guid id, System.Action callback)
    {
      Title = "Required Fields";

      // The GroupType asks only for the required-field group of that site's settings. This is the
      // group whose codes the wrapper's switches read.
      DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
        new GetSiteSettingsUpdateRequest { EntityId = id, GroupType = SettingGroupEnum.RequiredField }, 
        response =>
      {
        Model = response.Entity;
        Setting = new SettingsViewModel(Model);
        // The base navigation continues only after the model and the wrapper both exist, so
        // bindings never see a null Setting.
        callback.Invoke();
      });
    }

    /// <summary>
    /// The permission returned for saving is the one named for viewing this screen.
    /// </summary>
    protected override PermissionEnum GetSavePermission()
    {
      return PermissionEnum.ViewScreenRequiredFields;
    }

    /// <summary>
    /// Order matters here. The checkbox values must be copied into the DTO settings before
    /// validation, because validation reads IsChanged and BooleanValue from the DTO and not from
    /// the checkboxes.
    /// </summary>
    public override void Save()
    {
      // Before the load response has built the wrapper there is nothing to copy or validate, so
      // pressing Save does nothing and shows no message.
      if (Setting == null) return;
      Setting.UpdateBaseModel();
      // This method dispatches nothing itself. ValidateRequiredFields chooses between calling
      // base.Save now and sending a count request whose callback decides later.
      ValidateRequiredFields();
    }

    protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved) 
    { 
      // The validation pass can end up here with nothing changed, for example when the user saves
      // without touching any checkbox. No request is sent in that case, and the user is told there
      // is nothing to save.
      if (Setting.Model.Settings.Any(x => x.IsChanged))
      {
        // The whole Settings list is sent, with IsChanged marking the edited entries. After a
        // load, Setting.Model is the same object as Model.
        DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
          new SaveSiteSettingsUpdateRequest { Entity = Setting.Model }, 
          response =>
          {
            // Drops the cached client settings so that other screens pick up the new
            // required-field rules. This runs before onSaved hands the saved entity back.
            DataService.Invalidate("SiteSettingsClient");
            // onSaved receives the entity from the response, not the object that was sent.
            onSaved(response.Entity);
          });
      }
      else
      {
        // No request is sent on this path, so the cache is not invalidated and onSaved is never
        // called.
        RaiseNotificationRequest("Save Settings", "No settings have been changed");
      }
    }
  }
}
