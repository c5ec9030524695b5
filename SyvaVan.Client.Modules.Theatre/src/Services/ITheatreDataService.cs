/*
 * Declares callback-based lookups for the theatre module: suppliers, theatres for this
 * workstation, and theatre groups, optionally narrowed by a hospital id.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.Services
{
    public interface ITheatreDataService
    {
        void GetTheatreSupplierList(Action<IList<ForeignKeyItem>> callback);
        void GetTheatreListForWorkstation(Action<IList<TheatreHeaderDTO>> callback);
        void GetAllTheatreGroups(Action<IList<ForeignKeyItem>> callback, Guid? hospitalId);
    }
}
