/*
 * Searches stock suppliers by typed text and hands the chosen supplier back to the opening screen
 * through a CompositePresentationEvent<StockSupplierHeaderDTO>. Typing writes into the inherited
 * Filter, re-checks the locate command and flags the next locate to restart at page 1. Locating
 * runs the inherited Search, which goes through DispatchSearchRequest to the data service.
 * Selecting a row enables the scan and grid-select commands, which navigate back and then publish
 * the selection. Cancel publishes null first and then navigates back. Arriving at the view clears
 * the search text and asks for focus.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.Responses.Stock;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Common.Enums;
using System.Reflection;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IScanStockSupplierLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanStockSupplierLookUpViewModel : SearchResultsViewModel<StockSupplierLookupFilterDTO,
    StockSupplierHeaderDTO>, IScanStockSupplierLookUpViewModel
    {
        private DelegateCommand _scanStockSupplierCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;
        /// <summary>
        /// The only read of this filter is the null check in PerformInitialSearch; because the
        /// constructor always assigns it, that property returns true.
        /// </summary>
        private Common.TransferObjects.Stock.StockSupplierLookupFilterDTO scanfilter;
        private bool _isFocused;

        /// <summary>
        /// Set whenever the search text changes and cleared by LocateRecCommand, so a new term
        /// starts from page 1 while paging with an unchanged term keeps the current page.
        /// </summary>
        private bool _resetSearchToFirstPage;

        [ImportingConstructor]
        public ScanStockSupplierLookUpViewModel()
        {
            _scanStockSupplierCommand = new DelegateCommand(ScanSelectedSupplierCommand, CanScanSelectedSupplier);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Grid selection runs the same handler and can-execute check as the scan command.
            _gridSelectCommand = new DelegateCommand(ScanSelectedSupplierCommand, CanScanSelectedSupplier);
            scanfilter = new Common.TransferObjects.Stock.StockSupplierLookupFilterDTO();

            _cancelCommand = new DelegateCommand(Cancel);
            this.ScannedCodeValidated = new InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification>();
        }
        public InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification> ScannedCodeValidated
        {
            get;
            private set;
        }

 

        public override string Title
        {
            get
            {
                return "Stock Supplier Lookup";
            }
        }

        public ICommand ScanStockSupplierCommand
        {
            get
            {
                return this._scanStockSupplierCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand;
            }
        }

        public ICommand LocateRecordCommand
        {
            get
            {
                return this._locateRecordCommand;
            }
        }

        public ICommand GridSelectCommand
        {
            get
            {
                return this._gridSelectCommand;
            }
        }

        /// <summary>
        /// The text is kept on the inherited Filter, not in a field, so it travels inside every
        /// search request built from that filter.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.Filter.SearchText;
            }
            set
            {
                if (this.Filter.SearchText != value)
                {

                    this.Filter.SearchText = value;
                    RaisePropertyChanged(() => this.SearchText);
                    // Locate enablement depends on the text length, so it is re-evaluated on every
                    // change.
                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;


                }
            }
        }

        public bool IsFocused
        {
            get
            {
                return this._isFocused;
            }
            set
            {
                if (this._isFocused != value)
                {
                    this._isFocused = value;
                    RaisePropertyChanged(() => this.IsFocused);
                }
            }
        }

        /// <summary>
        /// Needs at least two characters: null filter, null text or "a" give false, "ab" gives
        /// true.
        /// </summary>
        private bool CanLocateRecord()
        {
            if (this.Filter != null)
                if (this.Filter.SearchText != null)
                    if (this.Filter.SearchText.Length > 1)
                        return true;

            return false;
        }

        private void LocateRecCommand()
        {
            // Guards direct Execute calls made while the command is disabled.
            if (!this.CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // After a text change the page number is forced to 1 and announced, so results for a
            // new term never open on a later page left over from the previous term.
            if (this._resetSearchToFirstPage)
            {
                this.Filter.PageNumber = 1;

                RaisePropertyChanged(() => this.PageNumber);

                this._resetSearchToFirstPage = false;
            }



            this.Search();
        }

        private bool CanScanSelectedSupplier()
        {
            return this.SelectedResult != null;
        }

        /// <summary>
        /// Also bound to GridSelectCommand; both navigate back before publishing the selected
        /// header to subscribers.
        /// </summary>
        private void ScanSelectedSupplierCommand()
        {
            if (!this.CanScanSelectedSupplier())
            {
                throw new InvalidOperationException();
            }

            this.GoBack();

            this.EventAggregator.GetEvent<CompositePresentationEvent<StockSupplierHeaderDTO>>().Publish(this.SelectedResult);
        }

        private void Cancel()
        {
            // A null payload tells subscribers that no supplier was chosen; here it is published
            // before navigating back.
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockSupplierHeaderDTO>>().Publish(null);
            this.GoBack();
        }


        /// <summary>
        /// Whether the base runs a search on arrival; true here since scanfilter is always set in
        /// the constructor.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                if (this.scanfilter != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Sends the current Filter as a SearchStockSupplierLookupRequest and passes the
        /// StockSupplierSearchResponse to the callback unchanged.
        /// </summary>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<StockSupplierHeaderDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchStockSupplierLookupRequest, StockSupplierSearchResponse>(
                new SearchStockSupplierLookupRequest
                {
                    EntityFilter = this.Filter
                },
                response =>
                {

                    callback(response);
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clearing the text also marks the next locate to start at page 1 whenever the
            // previous text was different.
            SearchText = String.Empty;
            IsFocused = true;

            base.OnNavigatedToView(navigationContext, () =>
                {
                    callback();
                });
        }

        /// <summary>
        /// Both the scan and grid-select commands depend on SelectedResult, so each selection
        /// change refreshes them.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _scanStockSupplierCommand.RaiseCanExecuteChanged();
            _gridSelectCommand.RaiseCanExecuteChanged();
        }

    }
}
