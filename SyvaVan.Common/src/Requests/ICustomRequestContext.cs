/*
 * Settable context carried with a request, naming the workstation, the users involved, licence and
 * client version, with a password hash as bytes. The stock site is optional through a nullable
 * Guid.
 */
using System;

namespace SyvaVan.Common.Requests
{
    public interface ICustomRequestContext
    {
        string ContextWorkstationName { get; set; }
        string ContextLoginUsername { get; set; }
        byte[] ContextPasswordHash { get; set; }
        string ContextOperatorUsername { get; set; }
        string ContextTheatreUsername { get; set; }
        Guid? ContextStockSiteId { get; set; }
        string ContextLicenceId { get; set; }
        Version ContextVersion { get; set; }
        bool ContextBackgroundSearch { get; set; }
    }
}
