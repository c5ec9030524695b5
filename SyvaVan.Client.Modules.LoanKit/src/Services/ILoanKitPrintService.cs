/*
 * Printing contract for pack tag labels or loan kit paperwork, each with a copy count.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.LoanKit.Services
{
    public interface ILoanKitPrintService
    {
        void DisplayTagLabels(IEnumerable<Guid> packIds, int printCopies);
        void DisplayPaperwork(Guid loanKitId, int printCopies);
    }
}
