/*
 * Contract for printing one decontamination certificate by its Id, with chosen print options.
 */
using System;

namespace SyvaVan.Client.Modules.ViewManagement.Services
{
    public interface IViewManagementPrintService
    {
        void PrintDecontaminationCertificate(Guid decontaminationId, PrintOptionViewModel printerSetting);
    }
}
