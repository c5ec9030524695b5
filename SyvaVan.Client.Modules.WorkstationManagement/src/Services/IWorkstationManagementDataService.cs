using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.WorkstationManagement.Services
{
	/// <summary>
	/// Service interface for data access within the workstation management module
	/// </summary>
    public interface IWorkstationManagementDataService
    {
        /// <summary>
        /// Gets all main labels
        /// </summary>
        /// <param name="callback">Delegate to call after completion containing a list of labels</param>
        void GetMainLabels(Action<IList<ReportHeaderDTO>> callback);

        /// <summary>
        /// Gets all secondary labels
        /// </summary>
        /// <param name="callback">Delegate to call after completion containing a list of labels</param>
        void GetSecondaryLabels(Action<IList<ReportHeaderDTO>> callback);

        /// <summary>
        /// Gets area locations for the current site
        /// </summary>
        void GetAreaLocationsForCurrentSite(Action<IList<StockAreaLocationHeaderDTO>> callback);

        /// <summary>
        /// Gets a list of all the transfer workstations (Transfer Locations)
        /// </summary>
        /// <param name="callback">Delegate to call after completion containing a list of Transfer Locations</param>
        void GetTransferWorkstationList(Action<IList<ForeignKeyItem>> callback);

        /// <summary>
        /// Gets a list of all the hospital workstations (Hospitals)
        /// </summary>
        /// <param name="callback">Delegate to call after completion containing a list of Hospitals</param>
        void GetHospitalWorkstationList(Action<IList<ForeignKeyItem>> callback);
    }
}
