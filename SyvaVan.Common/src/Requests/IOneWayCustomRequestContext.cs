/*
 * The same context shape for one-way requests, without version or background search, but adding an
 * optional background process id and a flag marking that no process id is required.
 */
using System;

namespace SyvaVan.Common.Requests
{
    public interface IOneWayCustomRequestContext
    {
        string ContextWorkstationName { get; set; }
        string ContextLoginUsername { get; set; }
        byte[] ContextPasswordHash { get; set; }
        string ContextOperatorUsername { get; set; }
        string ContextTheatreUsername { get; set; }
        Guid? ContextStockSiteId { get; set; }
        string ContextLicenceId { get; set; }
        Guid? ContextBackgroundProcessId { get; set; }
        bool ContextProcessIdNotRequired { get; set; }
    }
}
