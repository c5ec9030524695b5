/*
 * Drives an add/edit screen that records a vacuum or Typhoon alternative packing result for one
 * item and can print a label once it is saved. OnNavigatedToView picks the packing method from the
 * "FromFunction" navigation value, builds a fresh model and stamps the method on it before handing
 * over to the base navigation. InitViewData reads a setting for that method to decide whether a
 * machine is required, and only then loads that method's machine list. Pass/fail and print
 * label/print select are each pairs of mutually exclusive flags, and pass/fail is mirrored into
 * Model.PackingResult. On save, label data is requested only for a passed pack printed directly,
 * and OnSaved then prints it or opens the reprint options popup.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.IAP;
using SyvaVan.Common.Validation;
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Presentation Model class for the IAPAlternativePackingView. 
    /// </summary>
    [Export(typeof(IIAPAlternativePackingViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPAlternativePackingViewModel :
      AddEditRecordViewModel<IAPAlternativePackingDTO>, IIAPAlternativePackingViewModel
    {
        #region Private Properties
        /// <summary>
        /// Used here only to load the machine lists; the entity itself is loaded and saved through
        /// the inherited DataService.
        /// </summary>
        private readonly IIAPDataService _IAPDataService;
        private readonly ISettingsService _settingsService;
        private ObservableCollection<ForeignKeyItem> _machines;
        /// <summary>
        /// Runs DoNothing, so anything bound to SuppressScanAutoEnter is consumed without side
        /// effects.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        /// <summary>
        /// After any setter call, at most one of pass and fail is true, and at most one of print
        /// label and print select is true.
        /// </summary>
        private bool _packingPass;
        private bool _packingFail;
        private bool _printLabel;
        private bool _printSelect;

        /// <summary>
        /// Replaced with an empty instance on every navigation and with the response's label data
        /// after each save; PrintLabelRequest prints nothing when it is null.
        /// </summary>
        private MainLabelDataSourceDTO _labelData;

        /// <summary>
        /// Set once per navigation. It selects the title, the machine setting, the machine list and
        /// the save permission, and is copied onto every model this class assigns.
        /// </summary>
        private AlternativePackingMethodEnum _alternativePackingMethod;
        #endregion

        #region CTOR/Dependency properties
        /// <summary>
        /// Filled by MEF property injection after construction, so it is only touched at print
        /// time.
        /// </summary>
        [Import]
        public IIAPPrintService IAPPrintService { get; set; }
        
        [ImportingConstructor]
        public IAPAlternativePackingViewModel(IIAPDataService IAPDataService, ISettingsService settingsService)
        {
            _IAPDataService = IAPDataService;
            _settingsService = settingsService;
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);

            // Validate below runs this validator against the model at the Default level.
            Validator = new IAPAlternativePackingValidator();
        }

        #endregion

        public ICommand SuppressScanAutoEnter { get { return _suppressScanAutoEnter; } }

        /// <summary>
        /// These four have no setters, so RefreshReadOnlyFields raises their notifications when a
        /// loaded entity replaces the default model.
        /// </summary>
        public string Description { get { return Model.Description; } }

        public string UniqueCode { get { return Model.UniqueCode; } }

        public string UserCode { get { return Model.UserCode; } }

        public string GIAI { get { return Model.GIAI; } }

        public bool IsMachineRequired
        {
            get { return Model.IsMachineRequired; }
            set
            {
                if (Model.IsMachineRequired != value)
                {
                    Model.IsMachineRequired = value;
                    RaisePropertyChanged(() => IsMachineRequired);
                }
            }
        }

        public Guid? MachineId
        {
            get { return Model.MachineId; }
            set
            {
                if (Model.MachineId != value)
                {
                    Model.MachineId = value;
                    RaisePropertyChanged(() => MachineId);
                }
            }
        }

        public string PackingReference
        {
            get { return Model.PackingReference; }
            set
            {
                if (Model.PackingReference != value)
                {
                    Model.PackingReference = value;
                    RaisePropertyChanged(() => PackingReference);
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

        public bool PackingPass
        {
            get { return _packingPass; }
            set
            {
                if (_packingPass != value)
                {
                    _packingPass = value;

                    // Setting pass clears fail first and notifies it, so both are never true
                    // together; PackingResult is then recomputed from the pair.
                    if (_packingFail && _packingPass)
                    {
                        _packingFail = false;
                        RaisePropertyChanged(() => PackingFail);
                    }

                    UpdatePassFailFields();

                    RaisePropertyChanged(() => PackingPass);
                }
            }
        }

        public bool PackingFail
        {
            get { return _packingFail; }
            set
            {
                if (_packingFail != value)
                {
                    _packingFail = value;

                    // Mirror of the PackingPass setter: setting fail clears pass.
                    if (_packingFail && _packingPass)
                    {
                        _packingPass = false;
                        RaisePropertyChanged(() => PackingPass);
                    }

                    UpdatePassFailFields();

                    RaisePropertyChanged(() => PackingFail);
                }
            }
        }

        public bool PrintLabel
        {
            get
            {
                return _printLabel;
            }
            set
            {
                if (_printLabel != value)
                {
                    _printLabel = value;

                    // Exclusive like pass/fail, but these flags never touch the model; they only
                    // steer PrintRequest and the GetLabelData flag at save time, and both may be
                    // false.
                    if (_printSelect && _printLabel)
                    {
                        _printSelect = false;
                        RaisePropertyChanged(() => PrintSelect);
                    }

                    RaisePropertyChanged(() => PrintLabel);
                }
            }
        }

        public bool PrintSelect
        {
            get
            {
                return _printSelect;
            }
            set
            {
                if (_printSelect != value)
                {
                    _printSelect = value;

                    if (_printSelect && _printLabel)
                    {
                        _printLabel = false;
                        RaisePropertyChanged(() => PrintLabel);
                    }

                    RaisePropertyChanged(() => PrintSelect);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Machines
        {
            get { return _machines; }
            set
            {
                if (_machines != value)
                {
                    _machines = value;
                    RaisePropertyChanged(() => Machines);
                }
            }
        }

        #region Private functions

        /// <summary>
        /// Execute target of SuppressScanAutoEnter.
        /// </summary>
        private void DoNothing()
        {
            return;
        }

        private void RefreshReadOnlyFields()
        {
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => UniqueCode);
            RaisePropertyChanged(() => UserCode);
            RaisePropertyChanged(() => GIAI);
        }

        /// <summary>
        /// Maps the pair to a tri-state result: pass gives true, fail gives false, neither gives
        /// null. For example, unticking pass while fail is unset resets PackingResult to null.
        /// </summary>
        private void UpdatePassFailFields()
        {
            if (_packingPass)
                Model.PackingResult = true;
            else if (_packingFail)
                Model.PackingResult = false;
            else
                Model.PackingResult = null;
        }

        /// <summary>
        /// Runs after a save and only acts on a passed pack; a failed or undecided result prints
        /// nothing. With print label it prints immediately from the server's label data. With print
        /// select it instead opens the reprint options view in the popup region for the saved id.
        /// </summary>
        private void PrintRequest()
        {
            if (_packingPass)
            {
                if (_printLabel)
                {
                    PrintLabelRequest();
                }
                else if (_printSelect)
                {
                    UriQuery navigationValues = new UriQuery();
                    // UriQuery carries strings, so the id and both flags are passed in their
                    // ToString form.
                    navigationValues.Add("id", Model.Id.ToString());
                    navigationValues.Add("IsLimitedUsePack", false.ToString());
                    navigationValues.Add("GroupItems", false.ToString());
                    NavigateToView("PopupRegion", "IAPReprintOptionView", navigationValues);
                }
            }
        }

        private void PrintLabelRequest()
        {
            if (_labelData != null)
            {
                // Forces a main-label-only print: every other label count is zeroed, and the main
                // count is raised to at least one. For example, 0 becomes 1, while 3 stays 3.
                _labelData.PrintOption.NoOfCheckLists = 0;
                _labelData.PrintOption.NoOfFreeFormatLabels = 0;
                _labelData.PrintOption.NoOfHeavyLabels = 0;
                _labelData.PrintOption.NoOfMissingItemsLabels = 0;
                _labelData.PrintOption.NoOfPriorityLabels = 0;
                _labelData.PrintOption.NoOfSecondaryLabels = 0;
                if (_labelData.PrintOption.NoOfMainLabels == 0)
                {
                    _labelData.PrintOption.NoOfMainLabels = 1;
                }

                IAPPrintService.IAPPrintRequest(_labelData, false, false, false, false, false, false, false, false);
                
            }
        }

        #endregion

        #region Protected functions
        
        /// <summary>
        /// The method, title, model and label data are all set before base.OnNavigatedToView, so
        /// the later steps that read _alternativePackingMethod see this navigation's value.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Determine packing method from navigation context
            _alternativePackingMethod = AlternativePackingMethodEnum.Vacuum;

            // Any value other than the Typhoon name the scan panel and the search screen pass on,
            // including a missing one, falls back to vacuum.
            if (GetValueFromContext("FromFunction") == AlternativePackingMethodEnum.Typhoon.ToString())
            {
                _alternativePackingMethod = AlternativePackingMethodEnum.Typhoon;
                Title = Resources.IAPViewsResources.ResourceManager.GetString("IAPAlternativePackingViewTyphoonTitle");
            }
            else
            {
                Title = Resources.IAPViewsResources.ResourceManager.GetString("IAPAlternativePackingViewVacuumTitle");
            }

            IsErrorReportingDisabled = true;
            CreateDefaultModel();
            // Stamps the method onto the default model; an edit load replaces this model and
            // stamps it again.
            Model.PackingMethod = _alternativePackingMethod;
            // Discards label data from any earlier save on this instance.
            _labelData = new MainLabelDataSourceDTO();
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// The default model is swapped for the server entity and the method is stamped on again.
        /// The callback runs only inside the response handler, after the read-only fields have been
        /// refreshed.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest(new GetIAPAlternativePackingRequest { EntityId = id },
              (IAPAlternativePackingResponse response) =>
              {
                  Model = response.Entity;
                  Model.PackingMethod = _alternativePackingMethod;
                  RefreshReadOnlyFields();
                  callback();
              });
        }

        protected override void InitViewData()
        {
            // The flags are reset through the setters so the view is notified. A fresh screen
            // therefore defaults to direct label printing with no result chosen, which leaves
            // PackingResult null.
            PackingPass = false;
            PackingFail = false;
            PrintLabel = true;
            PrintSelect = false;

            // Get packing machine requirement
            SettingEnum setting = (_alternativePackingMethod == AlternativePackingMethodEnum.Typhoon) ?
                SettingEnum.IsTyphoonPackingMachineRequired :
                SettingEnum.IsVacuumPackingMachineRequired;
            // Typhoon and vacuum each have their own "machine required" setting.
            IsMachineRequired = _settingsService.GetBooleanSetting(setting);

            base.InitViewData();

            // Machines are loaded only when one is required; otherwise Machines keeps its current
            // value. A list with exactly one machine preselects it; an empty or longer list leaves
            // MachineId unchanged.
            if (IsMachineRequired)
            {
                if (_alternativePackingMethod == AlternativePackingMethodEnum.Typhoon)
                {
                    _IAPDataService.GetAllTyphoonPackingMachines(
                    (IList<ForeignKeyItem> list) =>
                    {
                        Machines = new ObservableCollection<ForeignKeyItem>(list);

                        if (list.Count == 1)
                        {
                            MachineId = list.First().Id;
                        }
                    });
                }
                else
                {
                    _IAPDataService.GetAllVacuumPackingMachines(
                    (IList<ForeignKeyItem> list) =>
                    {
                        Machines = new ObservableCollection<ForeignKeyItem>(list);

                        if (list.Count == 1)
                        {
                            MachineId = list.First().Id;
                        }
                    });
                }
            }
        }

        protected override void CreateDefaultModel()
        {
            Model = new IAPAlternativePackingDTO();
        }

        protected override void DispatchSaveRequest(Action<IAPAlternativePackingDTO> onSaved)
        {
            // Label data is requested only when the pack passed and direct printing is chosen. The
            // response's LabelData is stored before onSaved is invoked, so anything that follows
            // from it sees the new data.
            DataService.DispatchRequest(new SaveIAPAlternativePackingFinishRequest { 
                Entity = Model, 
                GetLabelData = this._printLabel && this._packingPass },
                (IAPAlternativePackingResponse response) =>
                {
                    _labelData = response.LabelData;
                    onSaved(response.Entity);
                });
        }

        protected override void OnSaved(IAPAlternativePackingDTO entity)
        {
            base.OnSaved(entity);
            // Printing happens after the base save handling has run.
            PrintRequest();
        }

        /// <summary>
        /// Each packing method needs its own edit permission to save.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return _alternativePackingMethod == AlternativePackingMethodEnum.Typhoon ?
              PermissionEnum.IAPTyphoonPackingEdit : PermissionEnum.IAPVacuumPackingEdit;
        }

        protected override ValidationResult Validate()
        {
            // Validates the whole model at the Default level; the null argument is passed through
            // as given.
            return Validator.Validate(Model, null, ValidationLevel.Default.ToString());
        }

        #endregion
    }
}
