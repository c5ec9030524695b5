/*
 * Produces inventory printouts for a set of pack IDs: inventory displays with or without a
 * checklist, tag labels with a copy count, and print tests or multi-select prints driven by
 * PrintSelectOptions. A previous checklist is reprinted from label data rather than from IDs.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Client.Modules.InventoryManagement.Interactivity;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    public interface IInventoryPrintService
    {
        void DisplayInventory(IEnumerable<Guid> packIds, bool isDisplayChecklist);
        void DisplayTagLabels(IEnumerable<Guid> packIds, int printCopies);
        void DisplayPrintTest(IEnumerable<Guid> packIds, PrintSelectOptions options);
        void PrintPreviousChecklist(MainLabelDataSourceDTO data);
        void MultiPrintSelect(IList<Guid> packIds, PrintSelectOptions options);
    }
}
