/*
 * Callback-based data contract: each method fetches a list and hands it to the callback instead of
 * returning it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LoanKit.Services
{
    public interface ILoanKitDataService
    {
        void GetAllConsultants(Action<IList<ConsultantListDTO>> callback);
        void GetAllProcedures(Action<IList<ProcedureListDTO>> callback);
    }
}
