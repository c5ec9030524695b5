/*
 * Abstract base for request messages in the Agatha pipeline. Every derived request inherits the
 * same caller context: workstation, login, operator and theatre names, password hash, licence id,
 * an optional stock site, the client Version, and a background search flag.
 */
using System;

using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Requests
{
    public abstract class CustomRequest : Agatha.Common.Request, ICustomRequestContext
    {
        public string ContextWorkstationName { get; set; }
        public string ContextLoginUsername { get; set; }
        public byte[] ContextPasswordHash { get; set; }
        public string ContextOperatorUsername { get; set; }
        public string ContextTheatreUsername { get; set; }
        public string ContextLicenceId { get; set; }
        public Guid? ContextStockSiteId { get; set; }
        public Version ContextVersion { get; set; }
        
        public bool ContextBackgroundSearch { get; set; }
    }
}
