/*
 * Drives a despatch reprint screen with two paths to printing. Invoices found by the filter search
 * are printed by PrintDespatch, which fetches the full invoice data for the selected headers. A
 * scanned or looked-up pack code is sent to the server, and when the pack is valid its single
 * invoice is printed. Both paths end in SelectPrintOptions, which builds print options from
 * settings and either asks the user through DespatchPrintOption or prints straight away. The scan
 * path shares _scannedCode and _isLookupCode between the lookup result handler, the ScannedCode
 * setter and the request dispatcher.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.Despatch.Models;

#region TypeAlias
using System;
using ResultsViewModel = SyvaVan.Client.Infrastructure.ViewModels.SearchResultsViewModel<SyvaVan.Common.TransferObjects.Despatch.DespatchInvoiceFilterDTO, SyvaVan.Common.TransferObjects.Despatch.DespatchInvoiceHeaderDTO>;
#endregion

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
	/// <summary>
	/// Exported through MEF under its interface; KeepAlive false lets Prism remove the view from
	/// its region when it is deactivated instead of keeping the instance.
	/// </summary>
	[Export(typeof(IDespatchReprintViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
	public sealed class DespatchReprintViewModel : ResultsViewModel, IDespatchReprintViewModel
	{
		readonly IDespatchPrintService _despatchPrintService;

		DelegateCommand _fliterCommand;
		DelegateCommand _despatchReprintCommand;
		DelegateCommand _scanCommand;
        DelegateCommand _LocatePackCommand;

		string _operator;
		bool _isScanFocused;
		string _scannedCode;
		/// <summary>
		/// Set only by the lookup result handler and sent with the next pack request as
		/// IsLookupCode, so the server can tell a looked-up code from a typed or scanned one.
		/// </summary>
		bool _isLookupCode;
		ScanInvoicePackResultDTO _lastScanResult;

		/// <summary>
		/// data used when display despatch print options
		/// </summary>
        DespatchPrintOptionsData _printOptionsData;

		/// <summary>
		/// Raised to show the print options; the view's handler receives the options as Content and
		/// confirms or cancels, and the callback in SelectPrintOptions decides whether to print.
		/// </summary>
		readonly InteractionRequest<Confirmation> _despatchPrintOption;

		[ImportingConstructor]
		public DespatchReprintViewModel(IDespatchPrintService despatchPrintService)
		{
			_despatchPrintService = despatchPrintService;

			_fliterCommand = new DelegateCommand(CreateFilter);
			_despatchReprintCommand = new DelegateCommand(PrintDespatch, CanReprint);
            _scanCommand = new DelegateCommand(DispatchGetInvoicePackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);

			_despatchPrintOption = new InteractionRequest<Confirmation>();
			ScannedCodeValidated = new InteractionRequest<Notification>();
		}

		#region Command
		public ICommand DoScan
		{
			get { return _scanCommand; }
		}

        public ICommand LocatePack
        {
            get { return _LocatePackCommand; }
        }

		public ICommand FilterCommand
		{
			get { return _fliterCommand; }
		}

        public ICommand PrintDespatchCommand
        {
            get { return _despatchReprintCommand; }
        }
		#endregion

		#region Property
		public override string Title
		{
			get { return "Despatch Reprint"; }
		}

		public string Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				if (_operator != value)
				{
					_operator = value;
					RaisePropertyChanged(() => Operator);
				}
			}
		}


		public string ScannedCode
		{
			get { return _scannedCode; }
			// The incoming value goes through the scan modifier and the stored code is the
			// modifier's result, so the getter can return different text from what was set. When
			// the modifier flags auto-enter, the scan is dispatched at once, as if the user had
			// pressed enter.
			set
			{
				if (_scannedCode != value)
				{
					var result = AuthorizationService.ScanValueApplyModifier(value);
					_scannedCode = result.Code;
					RaisePropertyChanged(() => ScannedCode);
					if (result.IsAutoEnter)
					{
						DoScan.Execute(null);
					}
				}
			}
		}

		public ScanInvoicePackResultDTO LastScanResult
		{
			get { return _lastScanResult; }
			set
			{
				if (_lastScanResult != value)
				{
					_lastScanResult = value;
					RaisePropertyChanged(() => LastScanResult);
				}
			}
		}

		public bool IsScanFocused
		{
			get { return _isScanFocused; }
			set
			{
				if (_isScanFocused != value)
				{
					_isScanFocused = value;
					RaisePropertyChanged(() => IsScanFocused);
				}
			}
		}
		#endregion

		#region Method
		void CreateFilter()
		{
			NavigateToView("PopupRegion", "FilterInvoiceView", null, Filter);
		}

		bool CanReprint()
		{
            // only allow user to print an invoice when one is selected
			return SelectedResult != null;
		}

		void PrintDespatch()
		{
			// Guards direct calls, since the bound command is disabled by CanReprint when nothing
			// is selected.
			if (!CanReprint())
			{
				throw new InvalidOperationException();
			}

			// Page grouping options only matter when at least one selected invoice went to more
			// than one transfer point; the first such invoice ends the loop.
			bool multipleTransferPoints = false;
			foreach (var invoice in SelectedResults)
			{
				if (invoice.DespatchedToMultipleTP)
				{
					multipleTransferPoints = true;
					break;
				}
			}
			// The selected header rows only supply UniqueCode, so the full invoices are fetched by
			// those references before the print options are built.
			DataService.DispatchRequest<GetDespatchInvoicesByInvoiceNumbersRequest, DespatchIssueListResponse>(new GetDespatchInvoicesByInvoiceNumbersRequest
			{
				InvoiceReferences = SelectedResults.Select(s => s.UniqueCode).ToList()
			}, (response) =>
			{
				SelectPrintOptions(response.InvoicePrints, multipleTransferPoints);
			});
		}

		void SelectPrintOptions(List<DespatchInvoiceDTO> invoices, bool displayPrintOption)
		{
			// Starts from the workstation's laser printer with copy overrides off and no document
			// quantities set; these are the values printed when no dialog is shown.
			_printOptionsData = new DespatchPrintOptionsData
			{
				Printers = PrinterService.LaserOutputs,
				SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
				OverrideDefaultCopies = false,
				InvoiceQty = null,
				StatementQty = null,
				DeliveryNoteQty = null,
				TransferDeliveryNoteQty = null,
				TrolleyDeliveryNoteQty = null,
				ShowPrintPageGrouping = displayPrintOption
			};
			



			// Each split flag comes from its setting and the matching combine flag is its inverse,
			// so exactly one of each pair is true.
			_printOptionsData.ReferenceSplitByTP = SettingService.GetBooleanSetting(SettingEnum.DespatchReferenceSplitByTP);
			_printOptionsData.ReferenceCombine = !_printOptionsData.ReferenceSplitByTP;
			_printOptionsData.PrintingSplitByTP = SettingService.GetBooleanSetting(SettingEnum.DespatchPrintingSplitByTP);
			_printOptionsData.PrintingCombine = !_printOptionsData.PrintingSplitByTP;

			// When this setting is off, no dialog is shown and the defaults built above are
			// printed directly.
			if (SettingService.GetBooleanSetting(SettingEnum.DespatchDisplayPrintOptions))
			{
				_despatchPrintOption.Raise(new Confirmation
						{
							Title = "Despatch Reprint",
                            Content = this._printOptionsData
						}, confirmation =>
						{
							// A cancel or a null Content prints nothing and leaves the default
							// options in _printOptionsData.
							if (confirmation.Confirmed && confirmation.Content != null)
							{
								//retrieve the selected print options
                                _printOptionsData= (DespatchPrintOptionsData)confirmation.Content;
								_despatchPrintService.PrintDespatchDocuments(invoices, NavigationContext, _printOptionsData);
							}
						});
			}
			else
			{
				_despatchPrintService.PrintDespatchDocuments(invoices, NavigationContext, _printOptionsData);
			}

		}

		#endregion

		#region ScanLookupMethod
		void LocateScanPacks()
		{
			// Subscribes before opening the lookup popup so that the result published when the
			// user picks a pack reaches SetSelectedScannedCode.
			EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
			var filter = new ScanPackLookUpFilterDTO { IsTrackable = null };
			NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
		}

		void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
		{
			// Unsubscribing on the first delivery means each LocateScanPacks call handles a single
			// result, and repeated lookups do not stack handlers.
			EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
			if (result != null)
			{
				// The flag is set before the code is stored. The modifier is applied without its
				// auto-enter, so only the explicit DoScan below dispatches, with the flag set.
				_isLookupCode = true;
				_scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
				RaisePropertyChanged(() => ScannedCode);
				DoScan.Execute(null);
			}
			// Focus returns to the scan input even when the lookup produced no result.
			IsScanFocused = true;
		}

		private void DispatchGetInvoicePackRequest()
		{
			// Blank or whitespace codes send no request, so a lookup flag set for them stays set
			// until a later request.
			if (!string.IsNullOrWhiteSpace(ScannedCode))
			{
				DataService.DispatchRequest<GetPackForDespatchReprintRequest, DespatchInvoiceReprintResponse>
					(new GetPackForDespatchReprintRequest { ScannedCode = ScannedCode, IsLookupCode = _isLookupCode }, (response) =>
					{
						// The flag is cleared in the response rather than when the request is
						// sent.
						_isLookupCode = false;
						OnPackScanned(response.Entity);
					});
			}
		}

		private void OnPackScanned(ScanInvoicePackResultDTO entity)
		{
			// A valid pack goes straight to print options for its one invoice, with page grouping
			// hidden.
			if (entity.Status == ScanStatusEnum.Valid)
				OnSuccessfulScan(entity.Invoice);

			LastScanResult = entity;
			EndScanProcess();

			// Only Invalid plays the failure sound; every other status, including Valid, plays the
			// success sound.
			if (entity.Status == ScanStatusEnum.Invalid)
				SoundPlayerService.PlaySound("Failure.wav");
			else
				SoundPlayerService.PlaySound("Success.wav");
		}

		private void EndScanProcess()
		{
			// Tells the view that the scanned code has been processed, then puts focus back on the
			// scan input for the next scan.
			this.ScannedCodeValidated.Raise(new Notification());
			IsScanFocused = true;
		}

		private void OnSuccessfulScan(DespatchInvoiceDTO invoice)
		{
			List<DespatchInvoiceDTO> Invoice = new List<DespatchInvoiceDTO>();
			Invoice.Add(invoice);
			SelectPrintOptions(Invoice,false);
		}

		#endregion

        /// <summary>
        /// The results stay empty until the user sets a filter; OnFilterChanged then runs the
        /// search.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        #region Event
        /// <summary>
        /// Clears the scan state and reloads the operator name on each navigation to this view.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			Operator = AuthorizationService.OperatorFullName;
			ScannedCode = null;
			IsScanFocused = true;
			LastScanResult = null;
		}

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Re-evaluates CanReprint so the print command enables or disables as the selection
            // changes.
            this._despatchReprintCommand.RaiseCanExecuteChanged();
        }

        public override void OnFilterChanged(DespatchInvoiceFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Searches as soon as a new filter arrives from the filter popup, since no initial
            // search is made.
            Search();
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the current Filter to the server and passes the response unchanged to the base
        /// class callback.
        /// </summary>
        protected override void DispatchSearchRequest(System.Action<SyvaVan.Common.Responses.SearchEntityResponse<SyvaVan.Common.TransferObjects.Despatch.DespatchInvoiceHeaderDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchInvoiceRequest, InvoiceSearchResponse>(new SearchInvoiceRequest
            {
                EntityFilter = this.Filter
            }, (response) =>
            {
                callback(response);
            });
        }

		public override void OnNavigatedBackToView(NavigationContext navigationContext)
		{
			base.OnNavigatedBackToView(navigationContext);
			IsScanFocused = true;
		}
		#endregion

		public  InteractionRequest<Notification> ScannedCodeValidated { get; private set; }
		public IInteractionRequest DespatchPrintOption { get { return _despatchPrintOption; } }
	}
}
