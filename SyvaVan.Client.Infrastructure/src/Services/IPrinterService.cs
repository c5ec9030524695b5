/*
 * Exposes printer choices as read-only members: laser and label output lists, per-kind default
 * printers, and predicates that tell whether a default or a named printer goes to screen.
 */
using System.Collections.Generic;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IPrinterService
    {
        IEnumerable<string> LaserOutputs { get; }
        IEnumerable<string> LabelOutputs { get; }

        string DefaultPrinter { get; }
        WorkstationPrinters WorkstationPrintOutputs { get; }
        string DefaultLaserPrinter { get; }
        string DefaultLabelPrinter { get; }
        string DefaultTagPrinter { get; }

        bool IsDefaultLaserToScreen();
        bool IsDefaultLabelToScreen();
        bool IsDefaultTagToScreen();
        bool IsPrintToScreen(string printer);
    }
}
