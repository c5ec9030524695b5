/*
 * Lists supplementary pack headers returned by a filtered search and lets the user filter, remove
 * or print them. Removing asks for confirmation, then sends the selected ids for removal and
 * reruns the search. Printing the selection or every result first raises a printer and lot dialog,
 * then builds a lot range for each item, saves those ranges, prints the label data the save
 * returns and reruns the search. The lot mode is seeded from settings on navigation and then
 * replaced by whatever each confirmed dialog returns, and the chosen printer is remembered the
 * same way. Activation and deactivation publish session events marking a user action as started
 * and ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets Prism remove the view from
    /// its region when it is navigated away from, so state such as the remembered printer lasts
    /// only while the view stays in the region.
    /// </summary>
    [Export(typeof(IIAPProcessSupplementariesViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPProcessSupplementariesViewModel : SearchResultsViewModel<NvalneNixablePackFilterDTO, NvalneNixablePackHeaderDTO>, IIAPProcessSupplementariesViewModel
    {
        #region Fields
        private DelegateCommand _filterCommand;
        private DelegateCommand _printCommand;
        private DelegateCommand _printAllCommand;
        private DelegateCommand _printLabelCommand;
        private DelegateCommand _removePackCommand;
        /// <summary>
        /// Raised to show the printer and lot dialog; the view reaches it through
        /// PrintSupplementaryLabelRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _printSupplementaryLabel;
        /// <summary>
        /// Printer from the last confirmed dialog; while null, the dialog offers the workstation
        /// label printer instead.
        /// </summary>
        private string _selectedPrinter;
        /// <summary>
        /// Parameters from the last confirmed dialog; Print reads SelectedPrinter from it when the
        /// save callback arrives.
        /// </summary>
        LabelPrintParams labelPrintParams;
        /// <summary>
        /// True gives each unit of an item's Quantity its own lot; false gives each item a single
        /// lot.
        /// </summary>
        private bool _isIncrementLot;
        /// <summary>
        /// Passed to the dialog as SelectLotType, to control whether the user may pick between
        /// increment and same lot.
        /// </summary>
        private bool _selectLotType;
        /// <summary>
        /// Rows selected in the view; the property getter turns a null value into an empty list.
        /// </summary>
        private IList<NvalneNixablePackHeaderDTO> _selectedProcessSupplementaries;
        
        #endregion
    
        #region imports
        [Import]
        public IIAPPrintService IAPPrintService { get; set; } 
        #endregion
    
        [ImportingConstructor]
        public IAPProcessSupplementariesViewModel()
        {
            // PrintLabelCommand and PrintCommand run the same action, but only PrintCommand is
            // disabled when nothing is selected.
            _printLabelCommand = new DelegateCommand(PrintLabel);
            _printCommand = new DelegateCommand(PrintLabel, CanPrintLabel);
            _printAllCommand = new DelegateCommand(PrintAll);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _filterCommand = new DelegateCommand(FilterItem);
            
            _printSupplementaryLabel = new InteractionRequest<Confirmation>();
        }
    
        #region IIAPProcessSupplementariesViewModel Members
        /// <summary>
        /// Read straight through from AuthorizationService on each get.
        /// </summary>
        public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }
        #region IIAPProcessSupplementariesViewModel Members
        #region IIAPProcessSupplementariesViewModel Members

        public override string Title
        {
            get
            {
                return "Process Supplementaries";
            }
        }
    
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
    
            // The patch-lot setting takes precedence: it allows a lot-type choice defaulting to
            // increment. The increment setting alone fixes increment lots without a choice, and
            // with neither setting each item gets one lot.
            if (SettingService.GetBooleanSetting(SettingEnum.IAPIscSuppleMentaryPatchLot))
            {
                _selectLotType = true;
                _isIncrementLot = true;//  true as default;
            }
            else if (SettingService.GetBooleanSetting(SettingEnum.IAPIscSuppleMentaryIncrementLot))
            {
                _selectLotType = false;
                _isIncrementLot = true;
            }
            else
            {
                _selectLotType = false;
                _isIncrementLot = false;
            }
        }
        #endregion
    
        public ICommand RemovePackCommand
        {
            get
            {
                return _removePackCommand;
            }
        }
    
        public ICommand PrintCommand
        {
            get
            {
                return _printCommand;
            }
        }
    
        public ICommand PrintAllCommand
        {
            get
            {
                return _printAllCommand;
            }
        }
    
        public ICommand PrintLabelCommand
        {
            get
            {
                return _printLabelCommand;
            }
        }
    
    
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        void FilterItem()
        {
            // Opens the filter view in the popup region with the current Filter as the argument
            // passed to NavigateToView.
            NavigateToView("PopupRegion", "ProcessSupplementariesFilterView", null, Filter);
        }
        #endregion

        #region Public Methods
        public void SetSelectedProcessSupplementaries(IList selection)
        {
            // Cast throws if the view's selection holds anything other than pack headers; ToList
            // builds a new list each time, so the setter always sees a different reference.
            SelectedProcessSupplementaries = selection.Cast<NvalneNixablePackHeaderDTO>().ToList();
        }
        #endregion
    
        #region Selected Process Supplementaries Property
        public IList<NvalneNixablePackHeaderDTO> SelectedProcessSupplementaries
        {
            get { return _selectedProcessSupplementaries ?? new List<NvalneNixablePackHeaderDTO>(); }
    
            set
            {
                if (_selectedProcessSupplementaries != value)
                {
                    _selectedProcessSupplementaries = value;
    
                    RaisePropertyChanged(() => SelectedProcessSupplementaries);
    
                    // Refreshing can-execute on every change keeps the Print and Remove buttons in
                    // step with the selection.
                    _printCommand.RaiseCanExecuteChanged();
                    _printAllCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion
    
        #region Remove Pack
        bool CanRemovePack()
        {
            return _selectedProcessSupplementaries != null
                && _selectedProcessSupplementaries.Any();
        }
    
        void RemovePack()
        {
            if (!CanRemovePack())
                throw new InvalidOperationException();
    
            // With two items described A and B the message reads "...remove the items 'A, B'?";
            // removal runs only when the user confirms.
            RaiseConfirmInteractionRequest("Remove Item",
                                           string.Format("Are you sure you wish to remove the item{0} '{1}'?",
                                                         SelectedProcessSupplementaries.Count() > 1 ? "s" : string.Empty,
                                                         string.Join(", ", SelectedProcessSupplementaries.Select(sps => sps.Description))),
                                           c =>
                                           {
                                               if (c)
                                                   RemoveNvalneNixableRecord();
                                           });
        }
    
        #endregion
    
        #region Print Methods

        /// <summary>
        /// Content of the printer dialog; after confirmation only SelectedPrinter and
        /// IsIncrementLot are read back, while the printer list, offsets and IsSameLot go in only.
        /// </summary>
        public sealed class LabelPrintParams
        {
            public IEnumerable<string> Printers { get; set; }
            public string SelectedPrinter { get; set; }

            public int LeftOffset { get; set; }
            public int TopOffset { get; set; }
            
            public bool SelectLotType { get; set; }
            public bool IsIncrementLot { get; set; }
            public bool IsSameLot { get; set; }
        }
    
        bool CanPrintLabel()
        {
            return _selectedProcessSupplementaries != null && _selectedProcessSupplementaries.Any();
        }
    
        void PrintLabel()
        {
            GetPrintParams();
        }
    
        void PrintAll()
        {
            GetPrintParams(true);
        }
    
        /// <summary>
        /// The isPrintAll flag is captured by the dialog callback; a cancelled dialog or one
        /// returning no content saves and prints nothing.
        /// </summary>
        void GetPrintParams(bool isPrintAll = false)
        {
            labelPrintParams = new LabelPrintParams();

            _printSupplementaryLabel.Raise(
                new Confirmation
                {
                    Title = "Select Printer",
                    Content = new LabelPrintParams
                    {
                        Printers = PrinterService.LabelOutputs, 
                        SelectedPrinter = _selectedPrinter ?? PrinterService.WorkstationPrintOutputs.LabelPrinter,
                        LeftOffset = (int)PrinterService.WorkstationPrintOutputs.LeftOffSet,
                        TopOffset = (int)PrinterService.WorkstationPrintOutputs.TopOffSet,
                        SelectLotType = _selectLotType,
                        IsIncrementLot = _isIncrementLot,
                        IsSameLot = !_isIncrementLot
                    }
                },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        labelPrintParams = (LabelPrintParams)confirmation.Content;
                        // Remembering the printer and lot mode makes them the defaults offered by
                        // the next dialog.
                        _selectedPrinter = labelPrintParams.SelectedPrinter;
                        _isIncrementLot = labelPrintParams.IsIncrementLot;
                        SaveNewLotForPack(isPrintAll);
                    }
                });
        }
    
        void SaveNewLotForPack(bool isPrintAll)
        {
            if (isPrintAll)
            {
                // Print all takes every current search result, whatever is selected.
                SaveNewLotForPack(Results.ToList());
                return;
            }
    
            SaveNewLotForPack(SelectedProcessSupplementaries);
        }
    
        void SaveNewLotForPack(IList<NvalneNixablePackHeaderDTO> nvalneNixablePacks)
        {
            // Lot ranges are computed on the client and saved first; labels are printed only from
            // the data the save sends back.
            var processSuppDtos = GenerateProcessSuppDtos(nvalneNixablePacks);
    
            //save pack entity and then save and print ntp item.
            DataService.DispatchRequest<SaveProcessedSupplementaryRequest, ProcessedSupplementaryResponse>(
                new SaveProcessedSupplementaryRequest
                {
                    Entities = processSuppDtos.ToList()
                },
                response =>
                {
                    // On failure nothing is printed and the results are not refreshed.
                    if (response.IsSuccess)
                    {
                        // response.Entities holds the label data; Print matches each entry to its
                        // header by NTPId.
                        Print(response.Entities, nvalneNixablePacks);
                        Search();
                    }
                });
        }
    
        List<ProcessSuppDTO> GenerateProcessSuppDtos(IList<NvalneNixablePackHeaderDTO> nvalneNixablePacks)
        {
            var processSuppDtos = new List<ProcessSuppDTO>();
    
            // Sorting by PackId groups the items of one pack so their lot ranges follow on;
            // OrderBy is stable, so items sharing a PackId keep their input order.
            var orderedNtp = nvalneNixablePacks.OrderBy(ntp => ntp.PackId);
            NvalneNixablePackHeaderDTO prevNtp = null;
            ProcessSuppDTO prevProcessSupp = null;
    
            foreach (var nvalneNixablePack in orderedNtp)
            {
                var processSupDto = new ProcessSuppDTO
                {
                    Id = nvalneNixablePack.Id,
                    Quantity = nvalneNixablePack.Quantity // this is to handle wash cycle, quantity is partial
                };
                processSuppDtos.Add(processSupDto);
    
                // The first item of a pack starts after that pack's CurrentLot. Example, increment
                // mode, CurrentLot 10, Quantity 3: StartLot 11, EndLot 13; in same-lot mode both
                // are 11.
                if (prevNtp == null || prevNtp.PackId != nvalneNixablePack.PackId)
                {
                    processSupDto.StartLot = nvalneNixablePack.CurrentLot + 1;
    
                    processSupDto.EndLot = _isIncrementLot ? nvalneNixablePack.CurrentLot + nvalneNixablePack.Quantity : nvalneNixablePack.CurrentLot + 1;
    
                }
                else
                {
                    // A later item of the same pack continues from the previous item's EndLot.
                    // Example: after EndLot 13, Quantity 2 in increment mode gives 14 to 15; in
                    // same-lot mode, after 11 it gives 12 to 12.
                    processSupDto.StartLot = prevProcessSupp.EndLot + 1;
                    processSupDto.EndLot = _isIncrementLot ? prevProcessSupp.EndLot + nvalneNixablePack.Quantity : prevProcessSupp.EndLot + 1;
                }
    
                prevNtp = nvalneNixablePack;
                prevProcessSupp = processSupDto;
            }
    
            return processSuppDtos;
        }
    
        void RemoveNvalneNixableRecord()
        {
            // The request carries the ids of the whole selection, not just SelectedResult, and the
            // results are refreshed on success.
            if (SelectedResult != null)
            {
                DataService.DispatchRequest<RemoveProcessedSupplementaryRequest, EmptyResponse>(
                new RemoveProcessedSupplementaryRequest
                {
                    EntityIdList = SelectedProcessSupplementaries.Select(sps => sps.Id).ToList()
                },
                response =>
                {
                    if (response.IsSuccess)
                        Search();
                });
            }
        }
        
        void Print( IList<MainLabelDataSourceDTO> packs, IList<NvalneNixablePackHeaderDTO> nvalneNixablePacks)
        {
            // Builds one print entry for each label record returned by the save.
            var processSupplementariesPrintDtos =
                packs.Select(pack => MakePackReadyForPrint(pack, nvalneNixablePacks)).ToList();
    
            // Nothing is sent to the print service when the save returned no label data.
            if (processSupplementariesPrintDtos.Any())
            {
                IAPPrintService.IAPProcessSupplementariesRequest(processSupplementariesPrintDtos,
                                                                                                labelPrintParams.SelectedPrinter);
            }
        }
    
        ProcessSupplementariesPrintDTO MakePackReadyForPrint(MainLabelDataSourceDTO pack, IList<NvalneNixablePackHeaderDTO> nvalneNixablePacks)
        {
            // NTPId on the label data is matched against the header Id that was sent in the save
            // request.
            var processSuppPrint = nvalneNixablePacks.FirstOrDefault(sps => sps.Id == pack.NTPId);
    
            //add Wash cycle info to Main Label comments 1 and 2.
            if(processSuppPrint.WasherId != Guid.Empty)
            {
			    pack.Comment1 = "WASHER: " + processSuppPrint.Washer;
			    pack.Comment2 = "CYCLE: " + processSuppPrint.CycleNo;
			    pack.ShowOnLabelComment1 = true;
			    pack.ShowOnLabelComment2 = true;
            }
            //add washer info to Main Label comments 1.
            else if(!string.IsNullOrEmpty(processSuppPrint.Washer))
            {
                // A washer name without a washer id fills only comment 1, and comment 2 is
                // switched off.
                pack.Comment1 = processSuppPrint.Washer;
                pack.ShowOnLabelComment1 = true;
                pack.ShowOnLabelComment2 = false;
            }
			
            // In same-lot mode the label prints with the lot from the label data as is.
            var startLot = pack.Lot;
            
            // start lot minus the current Ntp lot
            if (_isIncrementLot )
            {
                // Treats pack.Lot as the last lot of the range: Lot 13 with Quantity 3 gives
                // startLot 11. Quantity is then set to 1 on the header itself, one label per lot.
                startLot = pack.Lot - processSuppPrint.Quantity + 1;
    
                // set the quantity to 1 only in incrementing load, multiple labels will be printed.
                processSuppPrint.Quantity = 1;
            }
            
            // if neither Main nor Secondary is checked, set Main Label number to 1
            if (pack.PrintOption.NoOfMainLabels == 0 && pack.PrintOption.NoOfSecondaryLabels == 0)
                pack.PrintOption.NoOfMainLabels = 1;
            
            // Above, a label with neither a main nor a secondary count set is given one main
            // label, so every entry prints at least one label.
            return new ProcessSupplementariesPrintDTO(pack, processSuppPrint.Quantity, startLot);
        }

        #endregion
    
        /// <summary>
        /// Also refreshes Print and Remove availability when the single selected result changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged(); 
            _printCommand.RaiseCanExecuteChanged();
            _removePackCommand.RaiseCanExecuteChanged();
        }
    
        /// <summary>
        /// Sends the current Filter and hands the response unchanged to the base class callback.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<NvalneNixablePackHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchProcessSupplementaryRequest, ProcessSupplementarySearchResponse>(
            new SearchProcessSupplementaryRequest()
            {
                EntityFilter = Filter
            },
            response => callback(response));
        }
    
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Published after base activation so listeners see the action start once the view is
            // active.
            EventAggregator
                .GetEvent<SyvaVan.Client.Infrastructure.Events.SessionUserControlEvent>()
                .Publish(SessionUserControlEnum.ActionStarted);
        }
    
        protected override void OnViewDeactivated()
        {
            // Published before base deactivation, pairing with the ActionStarted event sent on
            // activation.
            EventAggregator
                .GetEvent<SyvaVan.Client.Infrastructure.Events.SessionUserControlEvent>()
                .Publish(SessionUserControlEnum.ActionEnded);
    
            base.OnViewDeactivated();
        }
    
        #endregion
    
        /// <summary>
        /// Exposed for the view to bind its printer dialog to the interaction request.
        /// </summary>
        public IInteractionRequest PrintSupplementaryLabelRequest
        {
            get { return _printSupplementaryLabel; }
        }

    }
}
