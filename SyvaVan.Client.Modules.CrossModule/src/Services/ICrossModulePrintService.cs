/*
 * Declares the print operations for cross-module documents and labels. Each takes the ids or DTOs
 * to print and, for some, a print options view model or parameters object.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Client.Modules.CrossModule.Interactivity;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.Services
{
    public interface ICrossModulePrintService
    {
        void PrintDecontaminationCertificate(Guid decontaminationId, DeconPrintOptionViewModel printerSetting);
        /// <summary>
        /// Batch form of the certificate print: it takes a list of decontamination ids with one
        /// shared options object.
        /// </summary>
        void PrintDecontaminationCertificates(List<Guid> decontaminationId, DeconPrintOptionViewModel printerSetting);
        void PrintChecklist(Guid packId, bool isAdhocRequest);
        void PrintMainLabel(Guid packId);
        void PrintTrayTagLabel(Guid packId, SelectPrintOptionParams printerSetting);
        void PrintLocationDocument(LocatePackResultDTO location, string scannedArea);
        void PrintNonConformanceCoverSheet(Guid nonConformanceId, SelectPrintOptionParams printerSetting);
        void PrintItemActionLabel(Guid itemActionId);
    }
}
