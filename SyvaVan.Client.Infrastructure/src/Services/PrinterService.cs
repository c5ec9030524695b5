/*
 * Resolves which printer each kind of output goes to for the logged-in workstation and lists the
 * outputs a user may pick. Each read of WorkstationPrintOutputs makes a blocking request for the
 * workstation record through the sync dispatcher and adds the label offsets from settings. The
 * Default*Printer properties pass that result through ToOutput, which sends everything to Screen
 * when the workstation is screen-only or names no printer.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing.Printing;
    using System.Linq;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The printers of this workstation. The workstation record (read from the server for the
    /// logged-in workstation) names a printer for laser, label and tag output; "Screen" stands for
    /// the on-screen preview and is used wherever no printer is named or the workstation displays
    /// on screen only.
    /// </summary>
    [Export(typeof(IPrinterService))]
    public sealed class PrinterService : IPrinterService
    {
        public const string ScreenOutput = "Screen";

        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorizationService;
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public PrinterService(ISyncDispatcherService dispatcherService, IAuthorizationService authorizationService, ISettingsService settingsService)
        {
            _dispatcherService = dispatcherService;
            _authorizationService = authorizationService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Screen followed by the printers installed on this computer.
        /// </summary>
        public IEnumerable<string> LaserOutputs
        {
            // Rebuilt on every read, so printers installed while the program runs appear in later
            // lists.
            get { return GetOutputs(); }
        }

        public IEnumerable<string> LabelOutputs
        {
            get { return GetOutputs(); }
        }

        /// <summary>
        /// The computer's default printer.
        /// </summary>
        public string DefaultPrinter
        {
            // A fresh PrinterSettings is set to the system default printer.
            get { return new PrinterSettings().PrinterName; }
        }

        public WorkstationPrinters WorkstationPrintOutputs
        {
            get
            {
                // One server round trip per read of this property; nothing is cached.
                WorkstationFullDTO workstation = GetWorkstation();

                // With no workstation record, all three printers are null and DisplayScreenOnly is
                // false, so every default resolves to Screen.
                return new WorkstationPrinters
                {
                    LaserPrinter = workstation != null ? workstation.LaserPrinter : null,
                    LabelPrinter = workstation != null ? workstation.LabelPrinter : null,
                    TagPrinter = workstation != null ? workstation.TagPrinter : null,
                    DisplayScreenOnly = workstation != null && workstation.DisplayScreenOnly,
                    LeftOffSet = _settingsService.GetNumberSetting(SettingEnum.LabelPrinterOffsetLeft),
                    TopOffSet = _settingsService.GetNumberSetting(SettingEnum.LabelPrinterOffsetTop)
                };
            }
        }

        public string DefaultLaserPrinter
        {
            // WorkstationPrintOutputs is read twice here, so this makes two workstation requests.
            // Example: LaserPrinter "Office1" with DisplayScreenOnly false gives "Office1"; with
            // DisplayScreenOnly true, or with a blank LaserPrinter, it gives "Screen".
            get { return ToOutput(WorkstationPrintOutputs, WorkstationPrintOutputs.LaserPrinter); }
        }

        public string DefaultLabelPrinter
        {
            get { return ToOutput(WorkstationPrintOutputs, WorkstationPrintOutputs.LabelPrinter); }
        }

        public string DefaultTagPrinter
        {
            get { return ToOutput(WorkstationPrintOutputs, WorkstationPrintOutputs.TagPrinter); }
        }

        public bool IsDefaultLaserToScreen()
        {
            return IsPrintToScreen(DefaultLaserPrinter);
        }

        public bool IsDefaultLabelToScreen()
        {
            return IsPrintToScreen(DefaultLabelPrinter);
        }

        public bool IsDefaultTagToScreen()
        {
            return IsPrintToScreen(DefaultTagPrinter);
        }

        /// <summary>
        /// True for "Screen" and for no printer at all.
        /// </summary>
        public bool IsPrintToScreen(string printer)
        {
            // Does not look at DisplayScreenOnly; the Default* values have already been mapped to
            // Screen for a screen-only workstation.
            return string.IsNullOrWhiteSpace(printer) || printer == ScreenOutput;
        }

        private static string ToOutput(WorkstationPrinters printers, string printer)
        {
            return printers.DisplayScreenOnly || string.IsNullOrWhiteSpace(printer) ? ScreenOutput : printer;
        }

        private static IEnumerable<string> GetOutputs()
        {
            var outputs = new List<string> { ScreenOutput };
            // InstalledPrinters is a non-generic collection of printer names, so Cast<string> is
            // needed to append it to the list.
            outputs.AddRange(PrinterSettings.InstalledPrinters.Cast<string>());
            return outputs;
        }

        private WorkstationFullDTO GetWorkstation()
        {
            WorkstationResponse response = _dispatcherService.DispatchRequest<GetWorkstationRequest, WorkstationResponse>(
                new GetWorkstationRequest { EntityId = _authorizationService.WorkstationId });

            // A null response is treated like an unknown workstation.
            return response != null ? response.Entity : null;
        }
    }
}
