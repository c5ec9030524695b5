/*
 * Lists decontamination records for viewing, quick find and certificate reprinting. By default,
 * searches are limited to the default site and exclude decontaminated items. When the workstation
 * has a transfer point, searches are also limited to the ids of the transfer points associated
 * with it, and that list is loaded once and cached. Quick find needs at least two characters and
 * goes back to page 1 on the first search after the text changes. Viewing fetches the full record
 * and opens it in the popup region; reprinting shows a print-options dialog and prints the
 * certificate when the dialog is confirmed.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackDecontaminationActiveViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackDecontaminationActiveViewModel : SearchResultsViewModel<DecontaminationFilterDTO, DecontaminationHeaderDTO>, IPackDecontaminationActiveViewModel
    {
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Synchronous lookup source used to load the workstation's transfer points for the search
        /// filter.
        /// </summary>
        private ISyncLookupsDataService _syncDataService;
        private readonly DelegateCommand _viewItemCommand;
        private readonly DelegateCommand _locateRecordCommand;
        private readonly DelegateCommand _reprintCommand;
        /// <summary>
        /// Set when the quick-find text changes and cleared by the next quick find, which then goes
        /// back to page 1.
        /// </summary>
        private bool _resetSearchToFirstPage;
        private readonly InteractionRequest<Confirmation> _decontaminationPrintOption;
        /// <summary>
        /// Options from the latest reprint dialog: filled with defaults when the dialog opens and
        /// replaced by the dialog's content when it is confirmed.
        /// </summary>
        private DeconPrintOptionViewModel _printOption;
        /// <summary>
        /// Source of the transfer point ids for the filter; stays null when the workstation has no
        /// transfer point.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;

        [Import]
        public ICrossModulePrintService PrintService { get; set; }

        [ImportingConstructor]
        public PackDecontaminationActiveViewModel(ISyncLookupsDataService syncDataService, ILookupsDataService dataService)
        {
            _syncDataService = syncDataService;
            _dataService = dataService;
            _viewItemCommand   = new DelegateCommand(ViewItem, CanViewItem);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _reprintCommand = new DelegateCommand(Reprint, CanReprint);
            _decontaminationPrintOption = new InteractionRequest<Confirmation>();
        }

        #region Properties
        public ICommand ViewItemCommand { get { return _viewItemCommand; } }
        public ICommand LocateRecordCommand { get { return _locateRecordCommand; } }
        public ICommand ReprintCommand { get { return _reprintCommand; } }
        public IInteractionRequest DecontaminationPrintOption { get { return _decontaminationPrintOption; } }
        public override string Title
        {
            get { return "Decontamination - View Records"; }
        }

        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    // Whether a record can be located depends on the text length, so the command's
                    // enabled state is checked again on each change.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            if (AuthorizationService.WorkstationTransferPointId != null)
            {
                // Loaded here and, if still null, loaded on demand in DispatchSearchRequest, so
                // the lookup runs once per instance.
                _transferPointList   = _syncDataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();
            }

            base.InitViewData();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<DecontaminationHeaderDTO>> callback)
        {
            
            if (AuthorizationService.WorkstationTransferPointId != null)
            {
                if(_transferPointList==null)
                    _transferPointList = _syncDataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();

                // The filter carries only the ids, rebuilt from the cached list on each search.
                Filter.TransferPointIds = _transferPointList.Select(x => x.Id).ToList();

            }
            else
            {
                // Cleared so that a filter reused from an earlier search carries no transfer point
                // ids when the workstation has none.
                Filter.TransferPointIds = null;
            }
            
            var request = new SearchDecontaminationRequest { EntityFilter = Filter};

            DataService.DispatchRequest(request, (DecontaminationSearchResponse response) =>
            {
                callback(response);
            });
        }

        protected override void CreateDefaultFilter(Action<DecontaminationFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                // The default filter starts at the user's default site and excludes items that are
                // already decontaminated.
                filter.AdHocFilterType = FilterExclusionTypeEnum.ExcludeDecontaminatedItems;

                callback(filter);
            });
        }

        #region View Item Commands

        private bool CanViewItem()
        {
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.ViewDecon);
        }

        private void ViewItem()
        {
            // Each command checks its own condition again, so a direct call without a selection or
            // the permission throws instead of acting.
            if (!CanViewItem())
                throw new InvalidOperationException();

            //Receive records by ID and call Decontamination entry View to View the given Id
            DataService.DispatchRequest(new GetDecontaminationRequest{EntityId=SelectedResult.Id},
                    (DecontaminationFullResponse response)=>
                    {
                        // Nothing is shown when the response reports failure.
                        if(response.IsSuccess)
                             NavigateToView("PopupRegion", "PackDecontaminationDetailView", null, response.Entity);
                    });
        }
        #endregion

        #region Quick Find Commands
        private bool CanLocateRecord()
        {
            // Needs at least two characters: "a" disables locating and "ab" enables it; a null
            // filter or null text also disables it.
            if (Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1)
                return true;
            else
                return false;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
                throw new InvalidOperationException();

            // If we're searching with a new search term then reset to first page.
            if (_resetSearchToFirstPage)
            {
                // Only the first search after a text change goes back to page 1; repeating the
                // quick find with unchanged text keeps the current page.
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            Search();
        }

        #endregion

        #region Reprint Commands

        private bool CanReprint()
        {
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.ReprintDecontaminationLabels);
        }

        private void Reprint()
        {
            if (!CanReprint())
                throw new InvalidOperationException();

            // Set the default print options when the view is displayed.
            RaisePrintOption(SelectedResult.Id);
        }

        public void RaisePrintOption(Guid decontaminationId)
        {
            // Defaults to one copy on the workstation's laser printer, chosen from the laser
            // outputs.
            _printOption = new DeconPrintOptionViewModel { Copies = 1, Printers = PrinterService.LaserOutputs, SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter };
                  

            _decontaminationPrintOption.Raise(new Confirmation
            {
                Title = "Decontamination Reprint Options",
                Content = _printOption
            },
            (confirmation) =>
            {
                // GoBack runs whether the dialog was confirmed or cancelled.
                GoBack();
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    // The dialog's content replaces the defaults, so the certificate prints with
                    // the copies and printer the user picked.
                    _printOption = (DeconPrintOptionViewModel)confirmation.Content ;
                    PrintDecontaminationCertificate(decontaminationId);
                }

            });
        }

        private void PrintDecontaminationCertificate(Guid decontaminationId)
        {
            PrintService.PrintDecontaminationCertificate(decontaminationId, _printOption);
        }

        #endregion

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _viewItemCommand.RaiseCanExecuteChanged();
            // Both commands depend on SelectedResult, so their enabled state is refreshed here;
            // LocateRecordCommand depends only on the search text and is left alone.
            _reprintCommand.RaiseCanExecuteChanged();
        }
    }
}
