/*
 * Runs IDirectPrintService as ClientParts composes it from the listed print parts, with KeptPrints
 * exported as the IEmbeddedPrintDirectService, so reports sent to print land in KeptPrints.Jobs
 * instead of reaching a printer. The constructor resets StandInServer, composes the parts and sets
 * the site settings. SiteSettings clears the settings cache and then sets the answer to
 * GetCurrentSiteSettingsRequest, so a later call in the same test takes effect. Each test calls
 * the service, then reads back the requests it sent through Sent, and the report, its data set
 * names and its settings text through the kept jobs. Dispose clears the cache and resets the
 * server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.PrintingModule
{
    /// <summary>
    /// The silent prints other modules ask IDirectPrintService for, composed by MEF from the real
    /// parts with the server stand-in; a printer that keeps what it is sent takes the place of the
    /// one that renders and prints (no rendering here).
    /// </summary>
    public sealed class DirectPrintTests : IDisposable
    {
        /// <summary>
        /// Prefix of the embedded resource names the reports load from. A test appends the report
        /// name and .rdlc, for example Resource + "SSD_Barcodes.rdlc".
        /// </summary>
        private const string Resource = "SyvaVan.Client.Modules.Printing.Reports.";
        private readonly ClientParts _parts;
        /// <summary>
        /// Created by the field initializer, which runs before the constructor body, so it exists
        /// in time to be exported into the container. Its Jobs and Callbacks lists grow over the
        /// whole test.
        /// </summary>
        private readonly KeptPrints _printer = new KeptPrints();
        /// <summary>
        /// The service under test, resolved only after KeptPrints has been exported.
        /// </summary>
        private readonly IDirectPrintService _print;

        public DirectPrintTests()
        {
            // StandInServer keeps its answers and received requests in static state, so it is
            // reset before anything is composed or asked.
            StandInServer.Reset();
            _parts = new ClientParts(new[]
            {
                typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            });
            // Exported before the Get on the next line, so the service composed there imports this
            // printer.
            _parts.Container.ComposeExportedValue<IEmbeddedPrintDirectService>(_printer);
            _print = _parts.Get<IDirectPrintService>();
            // Tests start from a LinearBarcode site with no checklist report name. A test that
            // needs other values calls SiteSettings again.
            SiteSettings("LinearBarcode");
        }

        /// <summary>
        /// The site stores only its barcode style: every other report and option takes its default.
        /// </summary>
        private void SiteSettings(string barcodeStyle, string checklist = null)
        {
            // Clears the settings cache before the new answer is set, so a second call in one test
            // (as in ADataMatrixSiteGetsTheDataMatrixBarcodeLabel) is read afresh rather than
            // served from settings read earlier.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            // Both settings are always listed. A null checklist gives ReportNameForChecklist a
            // null TextValue rather than leaving the setting out.
            var settings = new List<SettingDTO>
            {
                new SettingDTO { TextValue = barcodeStyle, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.BarcodeStyle } },
                new SettingDTO { TextValue = checklist, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.ReportNameForChecklist } }
            };
            // SystemSettings is an empty list, not null.
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = settings, SystemSettings = new List<SystemSettingDTO>() } });
        }

        public void Dispose()
        {
            // Clears what this test cached and resets the static server state before the next test
            // composes its own parts.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }

        /// <summary>
        /// Returns the one request of type T that StandInServer received. Single throws when none
        /// or more than one was sent, so this also checks that the request went out exactly once.
        /// </summary>
        private static T Sent<T>()
        {
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        /// <summary>
        /// Names of the report's data sources in the order they were added. Tests compare against
        /// this order and then index DataSources by position, for example DataSources[1].
        /// </summary>
        private static string[] DataSetNames(LocalReport report)
        {
            return report.DataSources.Select(d => d.Name).ToArray();
        }

        [Fact]
        public void BarcodeLabelsPrintAtTheLabelSizeTheServerKeepsForTheirReport()
        {
            // The label and report sizes in this answer reappear in the job's settings text:
            // 3937x1969 for the label and 3900x1900 for the report.
            StandInServer.SetAnswer<GetReportByReportNameRequest>(new ReportResponse
            {
                IsSuccess = true,
                Entity = new ReportFullDTO { LabelSetting = new LabelSettingFullDTO { LabelWidth = 3937, LabelHeight = 1969, ReportWidth = 3900, ReportHeight = 1900 } }
            });
            var labels = new[] { new PrintBarcodeDTO { UniqueCode = "TRAY0001", Name = "Ortho Tray" } };

            _print.PrintBarcodeLabels(labels, "Zebra 1", true);

            // The report looked up follows the LinearBarcode style that the constructor set.
            Assert.Equal("SSD_Barcodes", Sent<GetReportByReportNameRequest>().Name);
            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_Barcodes.rdlc", job.Report.ReportEmbeddedResource);
            Assert.Equal(new[] { "Barcodes" }, DataSetNames(job.Report));
            // The service writes the barcode onto the DTO it was given, so the caller's label
            // object is changed in place.
            Assert.NotEmpty(labels[0].Barcode);
            // Read as printer|copies|hidePrintDialog|isLabel|label size|report size, written by
            // KeptPrints' label overload: one copy, True, a label, then the two sizes from the
            // answer above.
            Assert.Equal("Zebra 1|1|True|True|3937x1969|3900x1900", job.Settings);
        }

        [Fact]
        public void ADataMatrixSiteGetsTheDataMatrixBarcodeLabel()
        {
            // Changing the style after the constructor has already set it depends on SiteSettings
            // clearing the settings cache.
            SiteSettings("DataMatrix");

            _print.PrintBarcodeLabels(new[] { new PrintBarcodeDTO { UniqueCode = "TRAY0001" } }, "Zebra 1");

            // Only the report name changes with the style. The resource is still the prefix plus
            // that name.
            Assert.Equal("SSD_Barcode_DM", Sent<GetReportByReportNameRequest>().Name);
            Assert.Equal(Resource + "SSD_Barcode_DM.rdlc", _printer.Jobs.Single().Report.ReportEmbeddedResource);
        }

        [Fact]
        public void ChecklistPrintsOnTheTemplateTheSiteNamesWithThePackAndItsItems()
        {
            // The checklist report is named by the ReportNameForChecklist setting, here
            // SSD_CL_Std, which becomes the resource checked below.
            SiteSettings("LinearBarcode", "SSD_CL_Std");
            var pack = new MainLabelDataSourceDTO { UniqueCode = "TRAY01", Lot = 7, PackSterileMethod = LookupNameEnum.LTS_Formaldehyde, Items = new List<MainLabelPackItemDTO> { new MainLabelPackItemDTO { StockUserCode = "FORC1" } } };

            _print.PrintChecklist(pack, "Office", 1);

            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_CL_Std.rdlc", job.Report.ReportEmbeddedResource);
            // The data set order matters here because DataSources[1] on the next line is the Packs
            // set.
            Assert.Equal(new[] { "packItem", "Packs", "MissingReason", "Displays", "Signatures", "PendingItemAction" }, DataSetNames(job.Report));
            // The bound pack is a different object from the one passed in: it carries the code and
            // a barcode, while the caller's pack still has a null Barcode (last assertion).
            var printed = ((IEnumerable<MainLabelDataSourceDTO>)job.Report.DataSources[1].Value).Single();
            Assert.Equal("TRAY01", printed.UniqueCode);
            Assert.NotEmpty(printed.Barcode);
            Assert.Null(pack.Barcode);
        }

        [Fact]
        public void SoftPackChecklistBindsThePackItsItemsInCodeOrderAndTheSignatures()
        {
            // Items are given as B then A, and the bound PackItems set lists them as A, B, so the
            // service sorts them by UniqueCode.
            var pack = new SoftPackLabelDTO { Items = new List<SoftPackItemLabelDTO> { new SoftPackItemLabelDTO { UniqueCode = "B" }, new SoftPackItemLabelDTO { UniqueCode = "A" } } };

            _print.PrintSoftPackChecklist(pack, "Office", 2);

            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_CL_SoftPack.rdlc", job.Report.ReportEmbeddedResource);
            Assert.Equal(new[] { "Pack", "PackItems", "Signatures" }, DataSetNames(job.Report));
            Assert.Equal(new[] { "A", "B" }, ((IEnumerable<SoftPackItemLabelDTO>)job.Report.DataSources[1].Value).Select(i => i.UniqueCode));
            // The plain overload writes four fields: printer, copies, hidePrintDialog and False
            // for isLabel, with no sizes.
            Assert.Equal("Office|2|False|False", job.Settings);
        }

        [Fact]
        public void DespatchDeliveryNoteCarriesTheInvoiceBarcodeAndHidesAnEmptyTrolleySummary()
        {
            // The note is built with only its invoice code. With nothing else set,
            // hideTrolleySummary comes out True.
            var note = new DespatchInvoiceFullDTO { DespatchInvoice = new DespatchInvoiceDTO { UniqueCode = "DN0042" } };

            _print.PrintDespatchDeliveryNote(note, "Despatch", 3);

            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_DES_DeliveryNote.rdlc", job.Report.ReportEmbeddedResource);
            Assert.Equal(new[] { "General", "Invoice", "InvoicePacks", "InvoiceTrolleys" }, DataSetNames(job.Report));
            // The invoice barcode image is written onto the DTO passed in.
            Assert.NotEmpty(note.InvoiceBarcodeImage);
            // Report parameter values are strings, so the flag is compared as "True".
            Assert.Equal("True", job.Report.GetParameters().Single(p => p.Name == "hideTrolleySummary").Values.Single());
        }

        [Fact]
        public void DecontaminationCertificateAsksForTheSiteLogoAndTicksTheAnswers()
        {
            var site = Guid.NewGuid();
            StandInServer.SetAnswer<GetDecontaminationLogoRequest>(new GetLogoResponse { Entity = new LogoDTO { Name = "Site logo" } });
            var cert = new PrintDecontaminationFullDTO { SiteLocationId = site, IsContaminated = true, IsDecontaminated = false };

            _print.PrintDecontaminationCert(cert, "Office", 1);

            // The logo is asked for by the certificate's SiteLocationId.
            Assert.Equal(site, Sent<GetDecontaminationLogoRequest>().SiteLocationId);
            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_DC_Pack_6.rdlc", job.Report.ReportEmbeddedResource);
            Assert.Equal(new[] { "Logo", "decontamination" }, DataSetNames(job.Report));
            Assert.Equal("Site logo", ((IEnumerable<LogoDTO>)job.Report.DataSources[0].Value).Single().Name);
            // IsContaminated true gives a tick in IsContaminatedSymbol. IsDecontaminated false
            // gives a tick in IsNotDecontaminatedSymbol. Both are set on the DTO passed in.
            Assert.Equal("✔", cert.IsContaminatedSymbol);
            Assert.Equal("✔", cert.IsNotDecontaminatedSymbol);
        }

        [Fact]
        public void BookingPickListPrintsTheListItIsGiven()
        {
            var pickList = new List<BookingPickListDTO> { new BookingPickListDTO { Description = "Major Ortho Set", UniqueCode = "MOS1" } };

            _print.PrintBookingPickList(pickList, "Office", 1);

            var job = _printer.Jobs.Single();
            Assert.Equal(Resource + "SSD_BookingPickList.rdlc", job.Report.ReportEmbeddedResource);
            // The list is bound under the data set name Data. Looking it up by name does not
            // depend on data set order.
            Assert.Equal("MOS1", ((IEnumerable<BookingPickListDTO>)job.Report.DataSources.Single(d => d.Name == "Data").Value).Single().UniqueCode);
            Assert.Equal("Office|1|False|False", job.Settings);
        }

        [Fact]
        public void ADecontaminationCertificateShowsTheTechnicianWhenTheSiteDoesNotHideIt()
        {
            // The site settings contain nothing that hides the technician, so ShowOperatorDetail
            // is "True".
            var cert = new PrintDecontaminationFullDTO { CertificateVersion = "SSD_DC_Pack_6" };

            _print.PrintDecontaminationCert(cert, "Office", 1);

            Assert.Equal("True", _printer.Jobs.Single().Report.GetParameters().Single(p => p.Name == "ShowOperatorDetail").Values.Single());
        }

        [Fact]
        public void ChecklistsForTwelvePacksPrintEachPackOnceInABatchOfNineAndAFinalJob()
        {
            SiteSettings("LinearBarcode", "SSD_CL_Std");
            var packs = Enumerable.Range(1, 12).Select(n => new MainLabelDataSourceDTO { UniqueCode = "TRAY" + n, Items = new List<MainLabelPackItemDTO>() }).ToList();

            _print.PrintChecklistsCollection(packs, "Office", 1, 0, false);

            // Each job holds one pack. Reading the packs back job by job must give the twelve
            // codes in their original order, so no pack is dropped, repeated or reordered across
            // jobs.
            var printed = _printer.Jobs.Select(j => ((IEnumerable<MainLabelDataSourceDTO>)j.Report.DataSources[1].Value).Single().UniqueCode);
            Assert.Equal(packs.Select(p => p.UniqueCode), printed);
        }

        [Fact]
        public void ChecklistsForSeveralLotsPrintTheAskedCopiesOnce()
        {
            SiteSettings("LinearBarcode", "SSD_CL_Std");
            var pack = new MainLabelDataSourceDTO { UniqueCode = "TRAY01", Lot = 3, Items = new List<MainLabelPackItemDTO>() };

            _print.PrintChecklistCollectionMultiLot(pack, "Office", 2, 2, 0, false);

            // The copies are not passed on as a count. Four jobs are kept, and each carries 1 copy
            // and True for hidePrintDialog.
            Assert.Equal(4, _printer.Jobs.Count);
            Assert.All(_printer.Jobs, j => Assert.Equal("Office|1|True|False", j.Settings));
        }

        [Fact]
        public void ATestPrintOfTwoLabelSizesSaysItIsDoneOnceWhenThePrinterFinishesAfterwards()
        {
            var done = new List<MainLabelDataSourceDTO>();
            // Records every PrintingLabelCompletedEvent published during the test.
            _parts.Events.GetEvent<PrintingLabelCompletedEvent>().Subscribe(d => done.Add(d));
            var labels = new List<ReportHeaderDTO>
            {
                new ReportHeaderDTO { ReportName = "SSD_ML_378_TP", LabelSettingType = LabelSettingTypeEnum.LB378 },
                new ReportHeaderDTO { ReportName = "SSD_ML_378_WA", LabelSettingType = LabelSettingTypeEnum.LB379 }
            };

            _print.PrintMainLabelsTest(new List<MainLabelDataSourceDTO> { new MainLabelDataSourceDTO { UniqueCode = "TRAY01" } }, "Zebra 1", 1, labels);
            // The kept callbacks run only here, after PrintMainLabelsTest has returned, the way a
            // printer that finishes later would call them.
            _printer.Callbacks.ForEach(c => c());

            // One job per label size, while the completion event below fires once for the two.
            Assert.Equal(2, _printer.Jobs.Count);
            Assert.Single(done);
        }

        [Fact]
        public void AReportNameWithNoDefinitionIsRefused()
        {
            var display = _parts.Get<IEmbeddedPrintDisplayService>();

            // CreateLocalReport throws InvalidOperationException with one message for a name it
            // has no definition for and a different one for an empty name.
            Assert.Equal("Report Definition not known - SSD_Nothing", Assert.Throws<InvalidOperationException>(() => display.CreateLocalReport("SSD_Nothing")).Message);
            Assert.Equal("Report Name not specified", Assert.Throws<InvalidOperationException>(() => display.CreateLocalReport("")).Message);
        }

        /// <summary>
        /// Keeps each report sent to print and the printer settings it was sent with, and each
        /// call's completion callback, which runs only when the test runs it (after Print returned).
        /// </summary>
        private sealed class KeptPrints : IEmbeddedPrintDirectService
        {
            /// <summary>
            /// Settings joins the print arguments with | so that one string compare checks them
            /// all, for example Office|2|False|False.
            /// </summary>
            public List<(LocalReport Report, string Settings)> Jobs { get; } = new List<(LocalReport, string)>();

            /// <summary>
            /// One callback is kept per Print call, even when that call printed several reports.
            /// </summary>
            public List<Action> Callbacks { get; } = new List<Action>();

            /// <summary>
            /// Non-label overload: isLabel is written as False and no sizes follow, giving four
            /// fields.
            /// </summary>
            public void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, Action callback)
            {
                Jobs.Add((report, string.Join("|", printer, noCopies, hidePrintDialog, false)));
                Callbacks.Add(callback);
            }

            /// <summary>
            /// Label overload: six fields, with both sizes formatted by Text.
            /// </summary>
            public void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
            {
                Jobs.Add((report, string.Join("|", printer, noCopies, hidePrintDialog, isLabel, Text(labelSettingSize), Text(labelReportSize))));
                Callbacks.Add(callback);
            }

            /// <summary>
            /// Batch overload: one job per report, all with the same settings, and a single
            /// callback for the batch. The ref parameter is only read, never reassigned.
            /// </summary>
            public void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, Action callback)
            {
                foreach (var report in reports)
                {
                    Jobs.Add((report, string.Join("|", printer, noCopies, hidePrintDialog, false)));
                }

                Callbacks.Add(callback);
            }

            /// <summary>
            /// Label batch overload, kept the same way as the plain batch but with the label fields
            /// and sizes.
            /// </summary>
            public void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
            {
                foreach (var report in reports)
                {
                    Jobs.Add((report, string.Join("|", printer, noCopies, hidePrintDialog, isLabel, Text(labelSettingSize), Text(labelReportSize))));
                }

                Callbacks.Add(callback);
            }

            /// <summary>
            /// Gives width x height, for example 3937x1969, or none when no size was passed.
            /// </summary>
            private static string Text(Size? size)
            {
                return size.HasValue ? size.Value.Width + "x" + size.Value.Height : "none";
            }
        }
    }
}
