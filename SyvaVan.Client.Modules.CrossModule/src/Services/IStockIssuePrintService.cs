/*
 * Declares pick-list production from a full stock issue and issue-note printing for several issue
 * ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.Services
{
    public interface IStockIssuePrintService
    {
        void ProducePickList(StockIssueFullDTO issue);
        void PrintIssueNote(List<Guid> issueIds);
    }
}
