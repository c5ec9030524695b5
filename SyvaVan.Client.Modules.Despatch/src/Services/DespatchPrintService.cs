/*
 * Prints the despatch paperwork for one invoice or a list of invoices as a chain of asynchronous
 * steps. The list entry point stores the invoices and print options. For each invoice it fetches
 * print quantities per group from the server, assigns print groups, applies copy overrides and
 * builds a working DespatchInvoiceFullDTO. PrintControl then moves _process through the invoice,
 * statement, delivery note, transfer note and trolley note steps; each step refills the working
 * pack list, shows it in a popup view or sends it to DirectPrintService, and waits for a
 * DespatchInvoiceFullDTO event before going on. PrintDespatchTransferNote is a separate one-shot
 * path, and because all run state sits in instance fields, a run must finish before another starts
 * on the same instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects;
using System.Linq;

namespace SyvaVan.Client.Modules.Despatch.Services
{
    /// <summary>
    /// Exported through MEF as the IDespatchPrintService implementation; DirectPrintService is
    /// filled in by property import after construction.
    /// </summary>
    [Export(typeof(IDespatchPrintService))]
    public sealed class DespatchPrintService : NavigationAwareViewModel, IDespatchPrintService
    {
        /// <summary>
        /// Current step for PrintControl: 0 invoice, 1 statement, 2 delivery note, 3 transfer note,
        /// 4 trolley note, 5 next invoice in the list, 6 clear journal. Reset to 0 for each
        /// invoice.
        /// </summary>
        private int _process;
        private readonly IPrinterService _printerService;
        private readonly ISettingsService _settingService;
        /// <summary>
        /// Gate for ClearJournal; the list path always sets it to false.
        /// </summary>
        private bool _isClearJournal;
        private NavigationContext _navigationContext;
        /// <summary>
        /// Per-group quantities: each entry's Id is compared with pack and trolley PrintGroupId
        /// values, and its NoOf counts say how many pack sets a step builds for that group.
        /// </summary>
        private IList<TransferPointPrintDTO> _transferPointPrintQtyList;
        /// <summary>
        /// Source invoice for every step; its packs and trolleys have PrintGroupId rewritten in
        /// place before selection.
        /// </summary>
        private DespatchInvoiceDTO _originalDespatchInvoice;
        /// <summary>
        /// Working document handed to the popup views and the printer; each step replaces its pack
        /// list.
        /// </summary>
        private DespatchInvoiceFullDTO _despatchInvoiceFull;
        /// <summary>
        /// Copy counts passed to the printer on direct prints, separate from the per-group pack-set
        /// counts in _transferPointPrintQtyList.
        /// </summary>
        private TransferPointPrintDTO _printCopies;
        private List<DespatchInvoiceDTO> _invoiceList;
        private DespatchPrintOptionsData _printOptionsData;
        /// <summary>
        /// Index in _invoiceList of the invoice being printed.
        /// </summary>
        private int _listCount;

        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        /// <summary>
        /// Null when no navigation context was supplied; ClearJournal checks this before touching
        /// the journal.
        /// </summary>
        private IRegionNavigationService _navigationService
        {
            get { return _navigationContext == null ? null : _navigationContext.NavigationService; }
        }

        [ImportingConstructor]
        public DespatchPrintService(IPrinterService printerService, ISettingsService settingService)
        {
            _printerService = printerService;
            _settingService = settingService;
        }

        /// <summary>
        /// An empty or null list prints nothing and subscribes to nothing, so no completion event
        /// follows. printOptions must not be null.
        /// </summary>
        public void PrintDespatchDocuments(List<DespatchInvoiceDTO> invoiceList,
            NavigationContext navigationContext,
            DespatchPrintOptionsData printOptions)
        {
            _invoiceList = invoiceList;
            _navigationContext = navigationContext;
            _printOptionsData = printOptions;
            // Any explicit quantity turns on the override, which CheckCopyNumberOverride later
            // applies to every group alike.
            if (printOptions.InvoiceQty.HasValue
                || printOptions.StatementQty.HasValue
                || printOptions.DeliveryNoteQty.HasValue
                || printOptions.TransferDeliveryNoteQty.HasValue
                || printOptions.TrolleyDeliveryNoteQty.HasValue)
            {
                _printOptionsData.OverrideDefaultCopies = true;
            }
            // Splitting on trolley or transfer point turns off combined mode, so SetPrintGrouping
            // keeps the server's per-group quantities instead of building one combined group.
            if (printOptions.ReferenceSplitOn == "Trolley" || printOptions.ReferenceSplitOn == "TransferPoint")
            {
                _printOptionsData.PrintingCombine = false;
                _printOptionsData.PrintingSplitByTP = true;
            }
            _listCount = 0;
            // Only the first invoice starts here; each later one is started by IsListPrint when
            // the previous invoice reaches step 5.
            ListPrint(_listCount);
        }

        private void ListPrint(int count)
        {
            if (_invoiceList != null && _invoiceList.Count > 0)
            {
                // Passing false means the navigation journal is never cleared for invoices printed
                // from a list.
                PrintDespatchDocuments(_invoiceList[count], false);
            }
        }

        /// <summary>
        /// Runs as step 5. With three invoices, finishing the first moves _listCount to 1 and
        /// starts the second. After the third, _listCount reaches 3, equal to Count, so the list is
        /// cleared and the counter reset. The early return means step 6 is not reached on this
        /// branch.
        /// </summary>
        private void IsListPrint()
        {
            if (_invoiceList != null && _invoiceList.Count > 0)
            {
                _listCount++;
                if (_listCount < _invoiceList.Count)
                    ListPrint(_listCount);
                else
                {
                    // _invoiceList is the list object the caller passed in, so the caller sees it
                    // emptied.
                    _invoiceList.Clear();
                    _listCount = 0;
                }
                return;
            }
            else
            {
                // With no list held, the run moves on to step 6 and ClearJournal.
                _process++;
                PrintControl();
            }
        }

        /// <summary>
        /// Prints one transfer delivery note with every pack and trolley in a single group, without
        /// the server fetch or the step chain; service supplies the header fields. The copy count
        /// comes from InvoiceQty, defaulting to 1.
        /// </summary>
        public void PrintDespatchTransferNote(DespatchInvoiceDTO invoice, DespatchPrintServiceDTO service, NavigationContext navigationContext, DespatchPrintOptionsData printOptions)
        {
            _originalDespatchInvoice = invoice;
            _navigationContext = navigationContext;
            _printOptionsData = printOptions;
            _printOptionsData.PrintingCombine = true;
            int copies = printOptions.InvoiceQty ?? 1;
            // The screen shows a single copy whatever was asked.
            if (_printOptionsData.SelectedPrinter == "Screen" && copies > 1)
            {
                copies = 1;
            }
            // Zero or a negative count prints nothing and subscribes to nothing.
            if (copies > 0)
            {
                // One fresh group id for the whole invoice, so the group filters in GetPackList
                // and GetTrolleyList select every item.
                Guid combineInvoiceGroupId = Guid.NewGuid();


                foreach (DespatchInvoicePackDTO pack in _originalDespatchInvoice.InvoicePacks)
                {
                    pack.PrintGroupId = combineInvoiceGroupId;
                }
                foreach (DespatchInvoiceTrolleyDTO trolley in _originalDespatchInvoice.InvoiceTrolleys)
                {
                    trolley.PrintGroupId = combineInvoiceGroupId;
                }
                CreateFullInvoice(service);
                // Only one pack set is built; extra copies go to the printer as its copy count.
                // GetPackList still drops packs that have a RemovalDate.
                _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(combineInvoiceGroupId, 1));
                _despatchInvoiceFull.DespatchInvoice.InvoiceTrolleys = GetTrolleyList(combineInvoiceGroupId, 1);
                PrintTransferDeliveryNote(copies);
            }

        }

        /// <summary>
        /// The completion handler calls ClearJournal, which reads whatever _isClearJournal was left
        /// at by earlier runs; it is false on a new instance.
        /// </summary>
        private void PrintTransferDeliveryNote(int copies)
        {
            // Subscribing before showing or printing means a completion event published during the
            // call still reaches the handler.
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                      .Subscribe(TransferDeliveryNotePrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion", "DisplayDespatchTransferNoteView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                DirectPrintService.PrintDespatchTransferNote(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, copies);
            }
        }

        /// <summary>
        /// Unsubscribing first stops a later event of the same type from running this handler
        /// again.
        /// </summary>
        private void TransferDeliveryNotePrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                .Unsubscribe(TransferDeliveryNotePrinted);
            ClearJournal();
        }

        /// <summary>
        /// Starts a fresh run for one invoice: the step index goes back to 0 and printer copy
        /// counts go back to 1 before the server fetch.
        /// </summary>
        private void PrintDespatchDocuments(DespatchInvoiceDTO invoice, bool isClearJournal)
        {
            _process = 0;
            _originalDespatchInvoice = invoice;
            _isClearJournal = isClearJournal;
            // These counts of 1 stay in force with transfer-point grouping unless overridden;
            // combined mode replaces them with settings values.
            _printCopies = new TransferPointPrintDTO
            {
                NoOfInvoices = 1,
                NoOfStatements = 1,
                NoOfTransferNotes = 1,
                NoOfDeliveryNotes = 1,
                NoOfTrolleyNotes = 1
            };
            GetAdditionalInformation();
        }

        private void GetAdditionalInformation()
        {
            // Asynchronous: the response callback continues the run. A failed response does
            // nothing further, so the run stops with no step started.
            DataService.DispatchRequest<GetDespatchPrintServiceRequest, DespatchPrintServiceResponse>(
                new GetDespatchPrintServiceRequest
                {
                    EntityId = _originalDespatchInvoice.Id
                }
                , response =>
                {
                    if (response.IsSuccess)
                    {
                        _transferPointPrintQtyList = response.Entity.TransferPointPrints;
                        // Order matters. SetPrintGrouping may replace both the quantity list and
                        // _printCopies through CombinePacks, so the overrides must come after it
                        // to win. CreateFullInvoice must run before PrintControl because every
                        // step fills its pack list.
                        SetPrintGrouping();
                        CheckCopyNumberOverride();
                        CreateFullInvoice(response.Entity);
                        PrintControl();
                    }
                });
        }

        /// <summary>
        /// Steps advance only through a completion handler or an empty-step skip; a _process value
        /// above 6 matches no case and the run ends.
        /// </summary>
        private void PrintControl()
        {
            switch (_process)
            {
                case 0:
                    PrintInvoiceControl();
                    break;

                case 1:
                    PrintStatementControl();
                    break;

                case 2:
                    PrintDeliveryNoteControl();
                    break;

                case 3:
                    PrintTransferNoteControl();
                    break;

                case 4:
                    PrintTrolleyNoteControl();
                    break;

                case 5:
                    IsListPrint();
                    break;

                case 6:
                    ClearJournal();
                    break;
            }
        }

        /// <summary>
        /// Every step rebuilds InvoicePacks from the original invoice, so earlier steps leave
        /// nothing behind in it. This step and the trolley note step also rebuild InvoiceTrolleys.
        /// The other later steps keep the trolley list built here.
        /// </summary>
        private void PrintInvoiceControl()
        {
            _despatchInvoiceFull.DespatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();
            _despatchInvoiceFull.DespatchInvoice.InvoiceTrolleys = new List<DespatchInvoiceTrolleyDTO>();
            // Each group with a positive count adds its packs that many times. Two groups with
            // counts 1 and 2 and with 3 and 2 live packs give 3 + 4 = 7 packs.
            foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
            {
                if (tppCopy.NoOfInvoices > 0)
                {
                    _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(tppCopy.Id, tppCopy.NoOfInvoices));
                    _despatchInvoiceFull.DespatchInvoice.InvoiceTrolleys.AddRange(GetTrolleyList(tppCopy.Id, tppCopy.NoOfInvoices));
                }
            }
            // With no packs, this step is skipped at once and the next step runs without waiting
            // for an event.
            if (_despatchInvoiceFull.DespatchInvoice.InvoicePacks.Count > 0)
            {
                PrintInvoice();
            }
            else
            {
                _process++;
                PrintControl();
            }
        }

        private void PrintInvoice()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                      .Subscribe(InvoicePrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion", "DisplayDespatchInvoiceView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                // Only direct printing uses this count; the screen view gets the document once.
                DirectPrintService.PrintDespatchInvoice(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, _printCopies.NoOfInvoices);
            }
        }

        /// <summary>
        /// Same pattern as the other handlers: unsubscribe, then advance exactly one step.
        /// </summary>
        private void InvoicePrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                     .Unsubscribe(InvoicePrinted);

            _process++;
            PrintControl();
        }

        /// <summary>
        /// Only the pack list is rebuilt here; the trolleys from the invoice step are kept.
        /// </summary>
        private void PrintStatementControl()
        {
            _despatchInvoiceFull.DespatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();
            foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
            {
                if (tppCopy.NoOfStatements > 0)
                {
                    _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(tppCopy.Id, tppCopy.NoOfStatements));
                }
            }
            // No statement packs means the step is skipped and delivery notes run next.
            if (_despatchInvoiceFull.DespatchInvoice.InvoicePacks.Count > 0)
            {
                PrintStatement();
            }
            else
            {
                _process++;
                PrintControl();
            }
        }

        /// <summary>
        /// Subscribes before showing or printing so that a completion event raised during the call
        /// is caught.
        /// </summary>
        private void PrintStatement()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                      .Subscribe(StatementPrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion", "DisplayDespatchStatementView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                DirectPrintService.PrintDespatchStatement(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, _printCopies.NoOfStatements);
            }
        }

        /// <summary>
        /// Unsubscribe, then move on to delivery notes.
        /// </summary>
        private void StatementPrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                     .Unsubscribe(StatementPrinted);

            _process++;
            PrintControl();
        }

        /// <summary>
        /// Same selection as the statement step, driven by NoOfDeliveryNotes.
        /// </summary>
        private void PrintDeliveryNoteControl()
        {
            _despatchInvoiceFull.DespatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();
            foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
            {
                if (tppCopy.NoOfDeliveryNotes > 0)
                {
                    _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(tppCopy.Id, tppCopy.NoOfDeliveryNotes));
                }
            }
            if (_despatchInvoiceFull.DespatchInvoice.InvoicePacks.Count > 0)
            {
                PrintDeliveryNote();
            }
            else
            {
                _process++;
                PrintControl();
            }
        }

        /// <summary>
        /// Subscribes before showing or printing so that a completion event raised during the call
        /// is caught.
        /// </summary>
        private void PrintDeliveryNote()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                  .Subscribe(DeliveryNotePrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion", "DisplayDespatchDeliveryNoteView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                DirectPrintService.PrintDespatchDeliveryNote(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, _printCopies.NoOfDeliveryNotes);
            }
        }

        /// <summary>
        /// Unsubscribe, then move on to transfer notes.
        /// </summary>
        private void DeliveryNotePrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                   .Unsubscribe(DeliveryNotePrinted);

            _process++;
            PrintControl();
        }

        /// <summary>
        /// Same selection driven by NoOfTransferNotes; the trolleys from the invoice step are still
        /// attached.
        /// </summary>
        private void PrintTransferNoteControl()
        {
            _despatchInvoiceFull.DespatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();
            foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
            {
                if (tppCopy.NoOfTransferNotes > 0)
                {
                    _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(tppCopy.Id, tppCopy.NoOfTransferNotes));
                }
            }
            if (_despatchInvoiceFull.DespatchInvoice.InvoicePacks.Count > 0)
            {
                PrintTransferNote();
            }
            else
            {
                _process++;
                PrintControl();
            }
        }

        /// <summary>
        /// Subscribes before showing or printing so that a completion event raised during the call
        /// is caught.
        /// </summary>
        private void PrintTransferNote()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                  .Subscribe(TransferNotePrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion",
                    "DisplayDespatchTransDeliveryNoteView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                DirectPrintService.PrintDespatchTransDeliveryNote(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, _printCopies.NoOfTransferNotes);
            }
        }

        /// <summary>
        /// Unsubscribe, then move on to trolley notes.
        /// </summary>
        private void TransferNotePrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                   .Unsubscribe(TransferNotePrinted);

            _process++;
            PrintControl();
        }

        /// <summary>
        /// The count is 0 for every group unless ReferenceSplitByTrolley is set, so without it this
        /// step is skipped.
        /// </summary>
        private void PrintTrolleyNoteControl()
        {
            _despatchInvoiceFull.DespatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();
            // Trolleys are rebuilt here, unlike the statement, delivery and transfer steps, so the
            // trolley note carries only the trolley sets counted for it.
            _despatchInvoiceFull.DespatchInvoice.InvoiceTrolleys = new List<DespatchInvoiceTrolleyDTO>();
            foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
            {
                if (tppCopy.NoOfTrolleyNotes > 0)
                {
                    _despatchInvoiceFull.DespatchInvoice.InvoicePacks.AddRange(GetPackList(tppCopy.Id, tppCopy.NoOfTrolleyNotes));
                    _despatchInvoiceFull.DespatchInvoice.InvoiceTrolleys.AddRange(GetTrolleyList(tppCopy.Id, tppCopy.NoOfTrolleyNotes));
                }
            }
            if (_despatchInvoiceFull.DespatchInvoice.InvoicePacks.Count > 0)
            {
                PrintTrolleyNote();
            }
            else
            {
                _process++;
                PrintControl();
            }
        }

        /// <summary>
        /// Subscribes before showing or printing so that a completion event raised during the call
        /// is caught.
        /// </summary>
        private void PrintTrolleyNote()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                  .Subscribe(TrolleyNotePrinted);

            if (PrinterService.IsPrintToScreen(_despatchInvoiceFull.SelectedPrinter))
            {
                #region Navigation

                var query = new UriQuery { { "DataInContext", true.ToString() } };
                NavigateToView("PopupRegion",
                    "DisplayDespatchTrolleyNoteView", query, _despatchInvoiceFull);

                #endregion
            }
            else
            {
                DirectPrintService.PrintDespatchTrolleyNote(_despatchInvoiceFull, _despatchInvoiceFull.SelectedPrinter, _printCopies.NoOfTrolleyNotes);
            }
        }

        /// <summary>
        /// Unsubscribe, then go to step 5 to continue the list.
        /// </summary>
        private void TrolleyNotePrinted(DespatchInvoiceFullDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>()
                   .Unsubscribe(TrolleyNotePrinted);

            _process++;
            PrintControl();
        }

        /// <summary>
        /// Header fields come from the server response and the printer from the options. The body
        /// is a trimmed copy, so the original keeps its packs for later steps.
        /// </summary>
        private void CreateFullInvoice(DespatchPrintServiceDTO response)
        {
            _despatchInvoiceFull = new DespatchInvoiceFullDTO
            {
                Id = response.Id,
                CreationDate = response.CreationDate,
                InvoiceType = response.InvoiceType,
                OperatorName = response.OperatorName,
                SiteDescription = response.SiteDescription,
                SiteAddress = response.SiteAddress,
                SelectedPrinter = _printOptionsData.SelectedPrinter,

                DespatchInvoice = CopyDespatchInvoice(_originalDespatchInvoice),
            };
        }

        /// <summary>
        /// Only Id, UniqueCode and an empty pack list are set. InvoiceTrolleys is filled later by
        /// the invoice step or the transfer-note path.
        /// </summary>
        private DespatchInvoiceDTO CopyDespatchInvoice(DespatchInvoiceDTO invoice)
        {
            var despatchInvoice = new DespatchInvoiceDTO
            {
                Id = invoice.Id,
                UniqueCode = invoice.UniqueCode,
                InvoicePacks = new List<DespatchInvoicePackDTO>()
            };

            return despatchInvoice;
        }

        /// <summary>
        /// The first copy reuses the original pack objects; each further copy clones them with new
        /// ids. With 2 matching packs and noOfCopies 3 it returns 6 packs: the 2 originals, then 2
        /// clones in group A and 2 in group B. A count of 0 gives an empty list.
        /// </summary>
        private List<DespatchInvoicePackDTO> GetPackList(Guid tppId, int noOfCopies)
        {
            // Select from original despatch invoice
            List<DespatchInvoicePackDTO> packs = new List<DespatchInvoicePackDTO>();
            // Packs with a RemovalDate are left out of every copy.
            packs = _originalDespatchInvoice.InvoicePacks.Where(ip => ip.PrintGroupId == tppId && ip.RemovalDate == null).ToList();

            List<DespatchInvoicePackDTO> tempPacks = new List<DespatchInvoicePackDTO>();

            for (int i = 0; i < noOfCopies; i++)
            {
                if (i == 0)
                {
                    tempPacks.AddRange(packs);
                }
                else
                {
                    // Make a copy
                    Guid copyPrintGroup = Guid.NewGuid();
                    foreach (DespatchInvoicePackDTO pack in packs)
                    {
                        DespatchInvoicePackDTO copyPack = new DespatchInvoicePackDTO();
                        copyPack = (DespatchInvoicePackDTO)pack.Clone();
                        copyPack.Id = System.Guid.NewGuid();
                        // The clone's TransferPointId is also moved to the new group, so each copy
                        // behaves as its own transfer point.
                        copyPack.TransferPointId = copyPrintGroup;
                        copyPack.PrintGroupId = copyPrintGroup;
                        tempPacks.Add(copyPack);
                    }
                }
            }

            return tempPacks;
        }

        /// <summary>
        /// Same copying scheme as GetPackList, except that no removal filter applies and clones
        /// keep their TransferPointId. Each call draws its own group ids for the copies.
        /// </summary>
        private List<DespatchInvoiceTrolleyDTO> GetTrolleyList(Guid tppId, int noOfCopies)
        {
            // Select from original despatch invoice
            List<DespatchInvoiceTrolleyDTO> trolleys = new List<DespatchInvoiceTrolleyDTO>();
            trolleys = _originalDespatchInvoice.InvoiceTrolleys.Where(it => it.PrintGroupId == tppId).ToList();

            List<DespatchInvoiceTrolleyDTO> tempTrolleys = new List<DespatchInvoiceTrolleyDTO>();

            for (int i = 0; i < noOfCopies; i++)
            {
                if (i == 0)
                {
                    tempTrolleys.AddRange(trolleys);
                }
                else
                {
                    // Make a copy
                    Guid copyPrintGroup = Guid.NewGuid();
                    foreach (DespatchInvoiceTrolleyDTO trolley in trolleys)
                    {
                        DespatchInvoiceTrolleyDTO copyTrolley = new DespatchInvoiceTrolleyDTO();
                        copyTrolley = (DespatchInvoiceTrolleyDTO)trolley.Clone();
                        copyTrolley.Id = System.Guid.NewGuid();
                        copyTrolley.PrintGroupId = copyPrintGroup;
                        tempTrolleys.Add(copyTrolley);
                    }
                }
            }

            return tempTrolleys;
        }

        private void CheckCopyNumberOverride()
        {
            // Overrides apply to every group alike. In combined mode they replace the 0/1 flags
            // set by CombinePacks, and the printer count goes back to 1. For example, an
            // InvoiceQty of 2 builds two pack sets, printed once.
            if (_printOptionsData.OverrideDefaultCopies)
            {
                foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
                {
                    if (_printOptionsData.InvoiceQty != null)
                    {
                        tppCopy.NoOfInvoices = (int)_printOptionsData.InvoiceQty;
                        _printCopies.NoOfInvoices = 1;
                    }
                    if (_printOptionsData.StatementQty != null)
                    {
                        tppCopy.NoOfStatements = (int)_printOptionsData.StatementQty;
                        _printCopies.NoOfStatements = 1;
                    }
                    if (_printOptionsData.DeliveryNoteQty != null)
                    {
                        tppCopy.NoOfDeliveryNotes = (int)_printOptionsData.DeliveryNoteQty;
                        _printCopies.NoOfDeliveryNotes = 1;
                    }
                    if (_printOptionsData.TransferDeliveryNoteQty != null)
                    {
                        tppCopy.NoOfTransferNotes = (int)_printOptionsData.TransferDeliveryNoteQty;
                        _printCopies.NoOfTransferNotes = 1;
                    }
                    if (_printOptionsData.TrolleyDeliveryNoteQty != null)
                    {
                        tppCopy.NoOfTrolleyNotes = (int)_printOptionsData.TrolleyDeliveryNoteQty;
                        _printCopies.NoOfTrolleyNotes = 1;
                    }
                }
            }
            // Unless the reference is split by trolley, trolley notes are zeroed for every group,
            // even after an override.
            if (!_printOptionsData.ReferenceSplitByTrolley)
            {
                foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
                {
                    tppCopy.NoOfTrolleyNotes = 0;
                }
            }
            // The screen view shows one pack set per group, so counts above 1, overrides included,
            // come down to 1. Counts of 0 stay 0.
            if (_printOptionsData.SelectedPrinter == "Screen")
            {
                foreach (TransferPointPrintDTO tppCopy in _transferPointPrintQtyList)
                {
                    if (tppCopy.NoOfInvoices > 1)
                    {
                        tppCopy.NoOfInvoices = 1;
                    }
                    if (tppCopy.NoOfStatements > 1)
                    {
                        tppCopy.NoOfStatements = 1;
                    }
                    if (tppCopy.NoOfDeliveryNotes > 1)
                    {
                        tppCopy.NoOfDeliveryNotes = 1;
                    }
                    if (tppCopy.NoOfTransferNotes > 1)
                    {
                        tppCopy.NoOfTransferNotes = 1;
                    }
                    if (tppCopy.NoOfTrolleyNotes > 1)
                    {
                        tppCopy.NoOfTrolleyNotes = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Stamps each pack and trolley with the group id that the quantity entries are matched
        /// against.
        /// </summary>
        private void SetPrintGrouping()
        {
            if (_printOptionsData.PrintingCombine)
            {
                CombinePacks();
            }
            else
            {
                // Without combining, each item's group is its transfer point, so a server quantity
                // entry selects an item only when the entry's Id equals that transfer point id.
                foreach (DespatchInvoicePackDTO pack in _originalDespatchInvoice.InvoicePacks)
                {
                    pack.PrintGroupId = pack.TransferPointId;
                }
                foreach (DespatchInvoiceTrolleyDTO trolley in _originalDespatchInvoice.InvoiceTrolleys)
                {
                    trolley.PrintGroupId = trolley.TransferPointId;
                }
            }
        }

        /// <summary>
        /// Puts everything in one new group and takes copy counts from settings. If
        /// DespatchInvoiceCopies is 3, the single group gets NoOfInvoices 1 and the printer is
        /// asked for 3 copies; a setting of 0 gives 0 and the invoice step is skipped.
        /// </summary>
        private void CombinePacks()
        {
            Guid combineInvoiceGroupId = Guid.NewGuid();
            // The null checks let an invoice without packs or trolleys still get a quantity entry.
            if (_originalDespatchInvoice != null)
            {
                if (_originalDespatchInvoice.InvoicePacks != null)
                {
                    foreach (DespatchInvoicePackDTO pack in _originalDespatchInvoice.InvoicePacks)
                    {
                        pack.PrintGroupId = combineInvoiceGroupId;
                    }
                }
                if (_originalDespatchInvoice.InvoiceTrolleys != null)
                {
                    foreach (DespatchInvoiceTrolleyDTO trolley in _originalDespatchInvoice.InvoiceTrolleys)
                    {
                        trolley.PrintGroupId = combineInvoiceGroupId;
                    }
                }
            }

            // The settings values are cast to int.
            _printCopies.NoOfInvoices = (int)_settingService.GetNumberSetting(SettingEnum.DespatchInvoiceCopies);
            _printCopies.NoOfStatements = (int)_settingService.GetNumberSetting(SettingEnum.DeliveryNoteStatementCopies);
            _printCopies.NoOfDeliveryNotes = (int)_settingService.GetNumberSetting(SettingEnum.DeliveryNoteCopies);
            _printCopies.NoOfTransferNotes = (int)_settingService.GetNumberSetting(SettingEnum.TransferDeliveryNoteCopies);
            _printCopies.NoOfTrolleyNotes = (int)_settingService.GetNumberSetting(SettingEnum.TrolleyDeliveryNoteCopies);

            // Replaces the server's quantity list with one entry for the combined group.
            _transferPointPrintQtyList = new List<TransferPointPrintDTO>();
            _transferPointPrintQtyList.Add(new TransferPointPrintDTO
            {
                Id = combineInvoiceGroupId,
                NoOfInvoices = _printCopies.NoOfInvoices == 0 ? 0 : 1,
                NoOfStatements = _printCopies.NoOfStatements == 0 ? 0 : 1,
                NoOfDeliveryNotes = _printCopies.NoOfDeliveryNotes == 0 ? 0 : 1,
                NoOfTransferNotes = _printCopies.NoOfTransferNotes == 0 ? 0 : 1,
                NoOfTrolleyNotes = _printCopies.NoOfTrolleyNotes == 0 ? 0 : 1
            });
        }

        /// <summary>
        /// A workstation's laser printer, when workstation outputs exist, takes precedence over the
        /// default printer.
        /// </summary>
        private string GetDefaultPrinter()
        {
            var printer = _printerService.DefaultPrinter;
            if (PrinterService.WorkstationPrintOutputs != null)
            {
                printer = _printerService.WorkstationPrintOutputs.LaserPrinter;
            }
            return printer;
        }

        /// <summary>
        /// Clears navigation history only when the run allowed it, a navigation context exists and
        /// the journal has a current entry.
        /// </summary>
        private void ClearJournal()
        {
            if (_isClearJournal && _navigationService != null && _navigationService.Journal.CurrentEntry != null)
                _navigationService.Journal.Clear();
        }
    }

}
