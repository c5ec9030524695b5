/*
 * Holds the state behind a print-settings edit screen and exposes it for binding. MEF creates it
 * as the export for IPrintSettingsEditViewModel and supplies two services to the importing
 * constructor. The constructor reads the long-description system flag, sets up the clear-row
 * command and creates a few empty collections. Other code then assigns Setting and the style
 * collections. Each setter raises a change notification only when the new value differs from the
 * stored one. Setting a print-style flag to a new value also calls SetPrintStyleLists. The command
 * clears one row of three checklist signature slots on the current Setting.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Client.Modules.SettingsManagement.Views;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IPrintSettingsEditViewModel))]
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced afterwards, because both service
        /// fields are readonly.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// These backing fields for the style lists stay null until a setter assigns them, since
        /// the constructor creates none of them. A view that binds before assignment sees no items.
        /// </summary>
        private ObservableCollection<ReportHeaderDTO> _checkList;
        private ObservableCollection<ReportHeaderDTO> _trayFlyerSheetList;
        private ObservableCollection<ReportHeaderDTO> _mainLabel;
        private ObservableCollection<ReportHeaderDTO> _secondaryLabel;
        private ObservableCollection<ReportHeaderDTO> _tagLabel;
        private ObservableCollection<ReportHeaderDTO> _heavyLabel;
        private ObservableCollection<ReportHeaderDTO> _priorityLabel;
        private ObservableCollection<ReportHeaderDTO> _missingLabel;
        private ObservableCollection<ReportHeaderDTO> _freeFormatLabel;
        private ObservableCollection<ReportHeaderDTO> _itemActionLabel;
        /// <summary>
        /// Unlike the report style lists, this collection is created empty in the constructor. The
        /// view always has a non-null list to bind to.
        /// </summary>
        private ObservableCollection<StockDisplayViewModel> _stockCodeDisplay;
        /// <summary>
        /// This field is not created in the constructor, so it is null until
        /// TransferPointLevelDisplaylList is assigned.
        /// </summary>
        private ObservableCollection<SelectedItemViewModel> _transferPointLevelDisplaylList;

        /// <summary>
        /// Starts as an empty list in the constructor and is not exposed by any property here.
        /// </summary>
        private List<ReportHeaderDTO> _allReports;

        /// <summary>
        /// Read once from the system setting when the object is built. ShowPrintStyleDesc returns
        /// it unchanged.
        /// </summary>
        private bool _isLongDescription;
        /// <summary>
        /// Backing fields for the print-style filter flags. All start false, and each one is
        /// changed only through its property, which then calls SetPrintStyleLists.
        /// </summary>
        private bool _printStyleBarcodeAll;
        private bool _printStyleBarcodeLinear;
        private bool _printStyleBarcodeDM;
        private bool _printStyleDescAll;
        private bool _printStyleDescLong;
        private bool _printStyleLabelSizeAll;
        private bool _printStyleLabelSize378;
        private bool _printStyleLabelSize379;
        private bool _printStyleLabelSizeOther;

        /// <summary>
        /// The settings object that ClearSignatureRow writes into. It must be assigned before a
        /// valid row number reaches that method.
        /// </summary>
        private SettingsViewModel _setting;

        /// <summary>
        /// A Prism command whose parameter is the row as a string. No can-execute delegate is
        /// given, so the command is always enabled.
        /// </summary>
        private DelegateCommand<string> _clearSignatureRowCommand;

        /// <summary>
        /// Exposed as ICommand so a view can bind to it and pass the row through its command
        /// parameter.
        /// </summary>
        public ICommand ClearSignatureRowCommand { get { return _clearSignatureRowCommand; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSettingsEditViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public PrintSettingsEditViewModel(ISettingsManagementDataService settingsManDataService,
            ISettingsService settingsService)
        {
            // The ImportingConstructor attribute tells MEF to fill these two parameters from its
            // container when it creates the export.
            _settingsManDataService = settingsManDataService;
            _settingsService = settingsService;

            // Connects the bound command to ClearSignatureRow. Executing it with "3" clears every
            // ChecklistSignature3x slot.
            _clearSignatureRowCommand = new DelegateCommand<string>(ClearSignatureRow);

            // Only these two bindable collections are created up front. The style lists keep their
            // null defaults.
            _stockCodeDisplay = new ObservableCollection<StockDisplayViewModel>();
            _defaultPrints = new ObservableCollection<DefaultPrintViewModel>();

            // Reads the setting through the generic accessor typed as bool. Because
            // ShowPrintStyleDesc raises no notification, the view sees this value from the first
            // time it binds.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.SettingsDefinitionDescription);

            // Created empty so that code using it later does not have to guard against null.
            _allReports = new List<ReportHeaderDTO>();
        }

        /// <summary>
        /// Clears one row of the checklist signature grid. Each row has three slots, and each slot
        /// has a title, a date-required flag and an autocomplete flag. The method sets every title
        /// in the row to an empty string and both flags to false.
        /// </summary>
        private void ClearSignatureRow(string rowPosition)
        {
            // Matches the row only by its exact text, "1" to "4". Any other string, including
            // null, matches no case and leaves Setting untouched. With a matching row and a null
            // Setting, the first assignment throws NullReferenceException.
            switch (rowPosition)
            {
                // Row 1 uses the properties numbered 11, 12 and 13. The first digit is the row and
                // the second is the slot.
                case "1":
                    Setting.ChecklistSignature11Title = "";
                    Setting.ChecklistSignature11DateRequired = false;
                    Setting.ChecklistSignature11Autocomplete = false;

                    Setting.ChecklistSignature12Title = "";
                    Setting.ChecklistSignature12DateRequired = false;
                    Setting.ChecklistSignature12Autocomplete = false;

                    Setting.ChecklistSignature13Title = "";
                    Setting.ChecklistSignature13DateRequired = false;
                    Setting.ChecklistSignature13Autocomplete = false;
                    break;
                case "2":
                    Setting.ChecklistSignature21Title = "";
                    Setting.ChecklistSignature21DateRequired = false;
                    Setting.ChecklistSignature21Autocomplete = false;

                    Setting.ChecklistSignature22Title = "";
                    Setting.ChecklistSignature22DateRequired = false;
                    Setting.ChecklistSignature22Autocomplete = false;

                    Setting.ChecklistSignature23Title = "";
                    Setting.ChecklistSignature23DateRequired = false;
                    Setting.ChecklistSignature23Autocomplete = false;
                    break;
                case "3":
                    Setting.ChecklistSignature31Title = "";
                    Setting.ChecklistSignature31DateRequired = false;
                    Setting.ChecklistSignature31Autocomplete = false;

                    Setting.ChecklistSignature32Title = "";
                    Setting.ChecklistSignature32DateRequired = false;
                    Setting.ChecklistSignature32Autocomplete = false;

                    Setting.ChecklistSignature33Title = "";
                    Setting.ChecklistSignature33DateRequired = false;
                    Setting.ChecklistSignature33Autocomplete = false;
                    break;
                // Row 4 is the last case, so a command parameter of "5" does nothing.
                case "4":
                    Setting.ChecklistSignature41Title = "";
                    Setting.ChecklistSignature41DateRequired = false;
                    Setting.ChecklistSignature41Autocomplete = false;

                    Setting.ChecklistSignature42Title = "";
                    Setting.ChecklistSignature42DateRequired = false;
                    Setting.ChecklistSignature42Autocomplete = false;

                    Setting.ChecklistSignature43Title = "";
                    Setting.ChecklistSignature43DateRequired = false;
                    Setting.ChecklistSignature43Autocomplete = false;
                    break;
            }
        }

        #region Public Properties

        /// <summary>
        /// The settings object being edited, and the target of ClearSignatureRow. Replacing it
        /// raises a change notification so bindings move to the new instance.
        /// </summary>
        public SettingsViewModel Setting
        {
            get => _setting;
            set
            {
                // For a class type this is a reference comparison. Assigning the same object again
                // raises no notification, but assigning a different object with equal values does.
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// Declared here beside its property rather than with the other fields. The constructor
        /// creates it as an empty collection.
        /// </summary>
        private ObservableCollection<DefaultPrintViewModel> _defaultPrints;

        /// <summary>
        /// Raises a notification only when a different collection instance is assigned. Adding to
        /// or removing from the existing collection is reported through the collection's own change
        /// events.
        /// </summary>
        public ObservableCollection<DefaultPrintViewModel> DefaultPrints
        {
            get => _defaultPrints;
            set
            {
                if (_defaultPrints != value)
                {
                    _defaultPrints = value;
                    RaisePropertyChanged(() => DefaultPrints);
                }
            }
        }

        /// <summary>
        /// One of eight flags that filter the print styles. Each setter follows the same steps:
        /// compare, store, notify, then call SetPrintStyleLists.
        /// </summary>
        public bool PrintStyleBarcodeAll
        {
            get
            {
                return _printStyleBarcodeAll;
            }

            set
            {
                // Without this guard, setting a flag to its current value would raise a
                // notification and call SetPrintStyleLists again. With the guard, only a real
                // change does.
                if (_printStyleBarcodeAll != value)
                {
                    _printStyleBarcodeAll = value;
                    RaisePropertyChanged(() => PrintStyleBarcodeAll);
                    // Called after the field is stored and the notification is raised, so
                    // SetPrintStyleLists reads the new flag value.
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Behaves like PrintStyleBarcodeAll. Setting it from false to true calls
        /// SetPrintStyleLists once.
        /// </summary>
        public bool PrintStyleBarcodeLinear
        {
            get
            {
                return _printStyleBarcodeLinear;
            }

            set
            {
                if (_printStyleBarcodeLinear != value)
                {
                    _printStyleBarcodeLinear = value;
                    RaisePropertyChanged(() => PrintStyleBarcodeLinear);
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Behaves like the other barcode flags. Nothing here clears PrintStyleBarcodeAll or
        /// PrintStyleBarcodeLinear when this flag changes.
        /// </summary>
        public bool PrintStyleBarcodeDM
        {
            get
            {
                return _printStyleBarcodeDM;
            }

            set
            {
                if (_printStyleBarcodeDM != value)
                {
                    _printStyleBarcodeDM = value;
                    RaisePropertyChanged(() => PrintStyleBarcodeDM);
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Starts the label-size group of flags. Each of the four size properties calls
        /// SetPrintStyleLists on its own, so changing two flags in a row calls it twice.
        /// </summary>
        public bool PrintStyleLabelSizeAll
        {
            get
            {
                return _printStyleLabelSizeAll;
            }

            set
            {
                if (_printStyleLabelSizeAll != value)
                {
                    _printStyleLabelSizeAll = value;
                    RaisePropertyChanged(() => PrintStyleLabelSizeAll);
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Behaves like the other size flags. The number in the name is used here only as an
        /// identifier.
        /// </summary>
        public bool PrintStyleLabelSize378
        {
            get
            {
                return _printStyleLabelSize378;
            }

            set
            {
                if (_printStyleLabelSize378 != value)
                {
                    _printStyleLabelSize378 = value;
                    RaisePropertyChanged(() => PrintStyleLabelSize378);
                    SetPrintStyleLists();
                }
            }
        }
        public bool PrintStyleLabelSize379
        {
            get
            {
                return _printStyleLabelSize379;
            }

            set
            {
                if (_printStyleLabelSize379 != value)
                {
                    _printStyleLabelSize379 = value;
                    RaisePropertyChanged(() => PrintStyleLabelSize379);
                    SetPrintStyleLists();
                }
            }
        }
        public bool PrintStyleLabelSizeOther
        {
            get
            {
                return _printStyleLabelSizeOther;
            }

            set
            {
                if (_printStyleLabelSizeOther != value)
                {
                    _printStyleLabelSizeOther = value;
                    RaisePropertyChanged(() => PrintStyleLabelSizeOther);
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Starts the description group of flags. Changing it notifies and calls SetPrintStyleLists
        /// like the barcode and size flags.
        /// </summary>
        public bool PrintStyleDescAll
        {
            get
            {
                return _printStyleDescAll;
            }

            set
            {
                if (_printStyleDescAll != value)
                {
                    _printStyleDescAll = value;
                    RaisePropertyChanged(() => PrintStyleDescAll);
                    SetPrintStyleLists();
                }
            }
        }
        /// <summary>
        /// Changing it triggers SetPrintStyleLists like every other style flag.
        /// </summary>
        public bool PrintStyleDescLong
        {
            get
            {
                return _printStyleDescLong;
            }

            set
            {
                if (_printStyleDescLong != value)
                {
                    _printStyleDescLong = value;
                    RaisePropertyChanged(() => PrintStyleDescLong);
                    SetPrintStyleLists();
                }
            }
        }

        /// <summary>
        /// Read-only. It returns the system setting read in the constructor and has no setter, so
        /// it raises no change notification.
        /// </summary>
        public bool ShowPrintStyleDesc
        {
            get
            {
                return _isLongDescription;
            }

        }

        /// <summary>
        /// Each style list property below follows the same rule. It stores the collection and
        /// raises a notification only when a different instance is assigned.
        /// </summary>
        public ObservableCollection<ReportHeaderDTO> CheckListStyles
        {
            get => _checkList;
            set
            {
                // Because the comparison is by reference, assigning a new ObservableCollection
                // always notifies the view, even if it holds the same ReportHeaderDTO items.
                if (_checkList != value)
                {
                    _checkList = value;
                    RaisePropertyChanged(() => CheckListStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> TrayFlyerSheetStyles
        {
            get => _trayFlyerSheetList;
            set
            {
                if (_trayFlyerSheetList != value)
                {
                    _trayFlyerSheetList = value;
                    RaisePropertyChanged(() => TrayFlyerSheetStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> MainLabelStyles
        {
            get => _mainLabel;
            set
            {
                if (_mainLabel != value)
                {
                    _mainLabel = value;
                    RaisePropertyChanged(() => MainLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> SecondaryLabelStyles
        {
            get => _secondaryLabel;
            set
            {
                if (_secondaryLabel != value)
                {
                    _secondaryLabel = value;
                    RaisePropertyChanged(() => SecondaryLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> TagLabelStyles
        {
            get => _tagLabel;
            set
            {
                if (_tagLabel != value)
                {
                    _tagLabel = value;
                    RaisePropertyChanged(() => TagLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> HeavyLabelStyles
        {
            get => _heavyLabel;
            set
            {
                if (_heavyLabel != value)
                {
                    _heavyLabel = value;
                    RaisePropertyChanged(() => HeavyLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> PriorityLabelStyles
        {
            get => _priorityLabel;
            set
            {
                if (_priorityLabel != value)
                {
                    _priorityLabel = value;
                    RaisePropertyChanged(() => PriorityLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> MissingLabelStyles
        {
            get => _missingLabel;
            set
            {
                if (_missingLabel != value)
                {
                    _missingLabel = value;
                    RaisePropertyChanged(() => MissingLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> ItemActionLabelStyles
        {
            get => _itemActionLabel;
            set
            {
                if (_itemActionLabel != value)
                {
                    _itemActionLabel = value;
                    RaisePropertyChanged(() => ItemActionLabelStyles);
                }
            }
        }
        public ObservableCollection<ReportHeaderDTO> FreeFormatLabelStyles
        {
            get => _freeFormatLabel;
            set
            {
                if (_freeFormatLabel != value)
                {
                    _freeFormatLabel = value;
                    RaisePropertyChanged(() => FreeFormatLabelStyles);
                }
            }
        }
        /// <summary>
        /// Backed by the collection created in the constructor, so it is non-null until something
        /// assigns null to it.
        /// </summary>
        public ObservableCollection<StockDisplayViewModel> StockCodeDisplay
        {
            get => _stockCodeDisplay;
            set
            {
                if (_stockCodeDisplay != value)
                {
                    _stockCodeDisplay = value;
                    RaisePropertyChanged(() => StockCodeDisplay);
                }
            }
        }
        /// <summary>
        /// The property name keeps the doubled letter of its field. Bindings must use this exact
        /// spelling.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> TransferPointLevelDisplaylList
        {
            get => _transferPointLevelDisplaylList;
            set
            {
                if (_transferPointLevelDisplaylList != value)
                {
                    _transferPointLevelDisplaylList = value;
                    RaisePropertyChanged(() => TransferPointLevelDisplaylList);
                }
            }
        }

        #endregion Public Properties
    }
}
