/*
 * Lookups for theatre management screens. Each method takes a callback that receives the resulting
 * list instead of returning it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.Services
{
    public interface ITheatreManagementDataService
    {
        void GetTheatreGroupList(Action<IList<ForeignKeyItem>> callback);
        void GetWorkstationList(Action<IList<ForeignKeyItem>> callback);
        void GetTheatreWorkstationList(Action<IList<TheatreWorkstationDTO>> callback);
        void GetTheatreReportGroupTheatreList(Action<IList<TheatreReportGroupTheatreDTO>> callback);
        void GetHospitals(Action<IList<ForeignKeyItem>> callback);
        /// <summary>
        /// includeInactive asks for inactive hospitals as well.
        /// </summary>
        void GetHospitals(Action<IList<ForeignKeyItem>> callback, bool includeInactive);
    }
}
