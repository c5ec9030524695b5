/*
 * Finds packs by quick-find text and prints one of three label kinds for the chosen pack.
 * Navigation parameters set the label type and an optional module, and the label type decides the
 * button caption and which print call runs. Each search first narrows the filter and sends a
 * SearchPackRequest. After the response goes to the base callback, the results are checked: no
 * hits raises a notification, a single hit on page one is selected and printed at once, and any
 * other outcome publishes a null pack event. Tray tags open a print-options confirmation;
 * checklists and main labels print directly, after a skill check when coming from inventory
 * maintenance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Interactivity;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive false lets Prism drop the view from its
    /// region once it is deactivated.
    /// </summary>
    [Export(typeof(IAdHocPrintSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AdHocPrintSearchResultViewModel :
        SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IAdHocPrintSearchResultViewModel
    {
        #region Fields

        /// <summary>
        /// Set only from the LabelType navigation parameter; it picks the caption, the print path
        /// and whether the status list is applied.
        /// </summary>
        private ReportTypeEnum _labelType;
        private string _buttonLabel;
        /// <summary>
        /// Stays null when navigation passes no Module, and then both the skill check and the
        /// inventory-maintenance status list are skipped.
        /// </summary>
        private ModuleEnum? _module;

        private readonly DelegateCommand _locateRecordCommand;
        /// <summary>
        /// Set whenever SearchText changes, so the next locate restarts at page 1 instead of the
        /// current page; cleared once applied.
        /// </summary>
        private bool _resetSearchToFirstPage;
        private readonly DelegateCommand _printCommand;
        private readonly InteractionRequest<Confirmation> _printOptionsRequest;

        #endregion Fields

        #region Services

        [Import]
        public ICrossModulePrintService PrintService { get; set; }

        #endregion Services

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AdHocPrintSearchResultViewModel"/> class.
        /// </summary>
        public AdHocPrintSearchResultViewModel()
        {
            _printCommand = new DelegateCommand(PrintRequest, CanPrintRequest);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _printOptionsRequest = new InteractionRequest<Confirmation>();
        }


        #endregion Constructor

        #region Properties

        public override string Title
        {
            get { return "Search Results"; }
        }

        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                // The equality check keeps a binding that writes back the same text from
                // re-raising notifications or resetting the paging.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;

                    RaisePropertyChanged(() => SearchText);
                    // Locate enablement depends on the quick-find length, so it is re-queried on
                    // every text change.
                    _locateRecordCommand.RaiseCanExecuteChanged();

                    _resetSearchToFirstPage = true;
                }
            }
        }

        public string ButtonLabel
        {
            get { return _buttonLabel; }
        }

        #endregion Public Properties

        #region Commands

        public ICommand PrintCommand
        {
            get { return _printCommand; }
        }

        private bool CanPrintRequest()
        {
            return SelectedResult != null;
        }

        private void PrintRequest()
        {
            // ResultsCheck calls this directly as well as through the command, so the selection is
            // checked again here.
            if (!CanPrintRequest())
            {
                throw new InvalidOperationException();
            }
            //tray tags go straight to the print options without the skill check
            if (_labelType == ReportTypeEnum.TrayTagLabel)
            {
                SelectPrintOptions();
                return;
            }

            //if from inventory maintenance then, check if the skill level is appropriate
            if (_module.HasValue && _module.Value == ModuleEnum.InventoryMaintenance && SelectedResult.PackSkillLevel > AuthorizationService.OperatorSkillLevel)
            {
                var message = string.Format("You need a minimum skill of {0} to print this Item", SelectedResult.PackSkillLevel);
                RaiseNotificationRequest("Unable to Print", message);
                return;
            }
            DoPrint();
        }

        private void DoPrint()
        {
            // The view navigates back even for label types other than checklist and main label,
            // which print nothing in the switch below.
            GoBack();

            switch (_labelType)
            {
                case ReportTypeEnum.CheckList:
                    PrintService.PrintChecklist(SelectedResult.Id, true);
                    break;

                case ReportTypeEnum.MainLabel:
                    PrintService.PrintMainLabel(SelectedResult.Id);
                    break;
            }
        }

        private void SelectPrintOptions()
        {
            // These are the defaults the dialog shows: label outputs, the default tag printer and
            // one copy.
            SelectPrintOptionParams printOption = new SelectPrintOptionParams
            {
                Printers = PrinterService.LabelOutputs,
                SelectedPrinter = PrinterService.DefaultTagPrinter,
                IsDisplayCopies = true,
                Copies = 1
            };

            _printOptionsRequest.Raise(
                new Confirmation { Title = "Select Print Options", Content = printOption },
                confirmation =>
                {
                    // Cancelling, or getting no content back, prints nothing and keeps this view
                    // open.
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        // The returned content replaces the local defaults, so any choices made in
                        // the dialog reach the print call.
                        printOption = (SelectPrintOptionParams)confirmation.Content;
                        GoBack();
                        PrintService.PrintTrayTagLabel(SelectedResult.Id, printOption);
                    }
                });
        }

        private void SetButtonLabel()
        {
            switch (_labelType)
            {
                case ReportTypeEnum.CheckList:
                    _buttonLabel = "Print Checklist";
                    break;

                case ReportTypeEnum.MainLabel:
                    _buttonLabel = "Print Labels";
                    break;

                case ReportTypeEnum.TrayTagLabel:
                    _buttonLabel = "Print Tray Tag";
                    break;

                // Any other label type gets a placeholder caption.
                default:
                    _buttonLabel = "TBA";
                    break;
            }
        }

        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        private bool CanLocateRecord()
        {
            // The command needs at least two characters: "A" disables it and "AB" enables it. A
            // null filter or null text also disables it.
            if (Filter == null || Filter.QuickFind == null || Filter.QuickFind.Length <= 1)
            {
                return false;
            }
            return true;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                // PageNumber is raised separately because the filter's page was changed underneath
                // the bound property.
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }
            Search();
        }

        private void SetSearchPackStatus()
        {
            if (Filter == null)
            {
                return;
            }

            // The status list is set only for main labels from inventory maintenance; otherwise
            // PackStatusToInclude is left as it was.
            if (_labelType == ReportTypeEnum.MainLabel && _module.HasValue && _module.Value == ModuleEnum.InventoryMaintenance)
            {
                Filter.PackStatusToInclude = new List<TrackedEntityStatusEnum>
                {
                    //front desk
                    TrackedEntityStatusEnum.AddedFromStockToOrder,
                    TrackedEntityStatusEnum.Sterilized,
                    TrackedEntityStatusEnum.SterilizedWaitingSticker,
                    TrackedEntityStatusEnum.SterilizedBackToStock,
                    TrackedEntityStatusEnum.SterilizedBackToExceptionStock,
                    TrackedEntityStatusEnum.PrevSterilizedWaitingSticker,
                    //unwrap scan
                    TrackedEntityStatusEnum.SecondarySterilized,
                    TrackedEntityStatusEnum.PreparedAndCollated,
                    TrackedEntityStatusEnum.Preparing,
                    TrackedEntityStatusEnum.Collated,
                    //fail scan
                    TrackedEntityStatusEnum.FailedScanForSterilization,
                    TrackedEntityStatusEnum.FailedScanDamaged,
                    TrackedEntityStatusEnum.FailedScanExcessBioburden,
                    TrackedEntityStatusEnum.FailedScanInDistress,
                    //bioburden pass
                    TrackedEntityStatusEnum.SentToManualInspection,
                    TrackedEntityStatusEnum.InManualInspection,
                    TrackedEntityStatusEnum.PassedForSterilization,
                    TrackedEntityStatusEnum.PassedRepairWaitingSterilization
                };
            }

            // These three filter settings apply to every search, whatever the label type or
            // module.
            Filter.IsTrackable = null;
            Filter.QuickFindCheckForLotNumber = true;
            Filter.IsTemplate = false;
        }

        private void ResultsCheck()
        {
            if (Results == null || Results.Count == 0)
            {
                // SearchText reads Filter.QuickFind, so the message echoes the text that was
                // searched.
                var message = string.Format("No packs with search criteria '{0}' were found in the correct position to print", SearchText);
                RaiseNotificationRequest("Search Results", message);
                return;
            }

            // Auto-print happens only for a single hit on page one. A single hit on a later page
            // is shown rather than printed.
            if (Results.Count == 1 && Filter.PageNumber == 1)
            {
                SelectedResult = Results.First();
                PrintRequest();
                return;
            }

            // Reached when several results came back or the single hit is on a later page.
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackHeaderDTO>>().Publish(null);
        }

        #endregion Commands

        #region Override Methods

        public override bool PerformInitialSearch
        {
            get
            {
                // No search runs when the view opens; results appear only after locating with
                // entered text.
                return false;
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Module is optional. Enum.Parse throws for a name that ModuleEnum does not define.
            if (!string.IsNullOrWhiteSpace(navigationContext.Parameters["Module"]))
            {
                _module = (ModuleEnum)Enum.Parse(typeof(ModuleEnum), navigationContext.Parameters["Module"]);
            }

            if (!string.IsNullOrWhiteSpace(navigationContext.Parameters["LabelType"]))

            {
                _labelType = (ReportTypeEnum)Enum.Parse(typeof(ReportTypeEnum), navigationContext.Parameters["LabelType"]);
                SetButtonLabel();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // A missing LabelType throws before the base navigation handling runs.
                throw new NotImplementedException("Label Type not specified");
            }
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // The filter is narrowed just before each request, so its status list matches the
            // current label type and module.
            SetSearchPackStatus();

            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                new SearchPackRequest { EntityFilter = Filter },
                response =>
                {
                    // The response goes to the base callback before ResultsCheck reads Results and
                    // the page number.
                    callback(response);
                    ResultsCheck();
                });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Print enablement follows the selection, matching CanPrintRequest.
            _printCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Publishes Operator on activation; deactivation publishes None, so the two bracket
            // the time this view is active.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(
                Common.Enums.SessionUserControlEnum.Operator);
        }

        protected override void OnViewDeactivated()
        {
            // Published before the base deactivation runs.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(Common.Enums.SessionUserControlEnum.None);
            base.OnViewDeactivated();
        }

        #endregion Override Methodss

        #region Notifications

        /// <summary>
        /// The view binds to this request to show the print-options dialog that SelectPrintOptions
        /// raises for tray tags.
        /// </summary>
        public IInteractionRequest PrintOptionsRequest
        {
            get { return _printOptionsRequest; }
        }

        #endregion
    }
}
