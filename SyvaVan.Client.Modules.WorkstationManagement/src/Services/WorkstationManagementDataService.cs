/*
 * Fetches lookup lists for workstation management by sending request objects through an injected
 * IDispatcherService. MEF exports it as IWorkstationManagementDataService and builds it with the
 * dispatcher passed to the importing constructor. Each method builds one request, names the
 * matching response type and hands response.Entities to the caller's callback. The methods return
 * nothing, so results arrive only through the callback, whenever the dispatcher invokes the
 * handler. No caching, filtering or error handling happens here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.WorkstationManagement.Services
{
	/// <summary>
	/// Impementation of <see cref="IWorkstationManagementDataService">IWorkstationManagementDataService</see> for handling
	/// the retrieval of data within the workstation management module.
	/// </summary>
	[Export(typeof(IWorkstationManagementDataService))]
    public class WorkstationManagementDataService : IWorkstationManagementDataService
    {
        #region Fields

        /// <summary>
        /// Shared by every method; set once in the constructor and never replaced.
        /// </summary>
        private readonly IDispatcherService _dataService;

        #endregion

        #region Constructors

        /// <summary>
        /// Imports the constructor for the <see cref="WorkstationManagementDataService">WorkstationManagementDataService</see>
        /// </summary>
        /// <param name="dataService">DataService used for dispatching service requests</param>
        [ImportingConstructor]
        public WorkstationManagementDataService(IDispatcherService dataService)
		{
			// Not null-checked, so a missing dispatcher surfaces only as a NullReferenceException
			// on the first request.
			this._dataService = dataService;
		}

        #endregion

        #region Methods

        /// <see cref="IWorkstationManagementDataService.GetMainLabels"></see>
        public void GetMainLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            // Entities is passed on as is, so an empty list reaches the callback as empty and a
            // null one as null.
            this._dataService.DispatchRequest<GetAllMainLabelsRequest, ReportListResponse>(new GetAllMainLabelsRequest(),
                response => callback(response.Entities));
        }

        /// <see cref="IWorkstationManagementDataService.GetSecondaryLabels"></see>
        public void GetSecondaryLabels(Action<IList<ReportHeaderDTO>> callback)
        {
            this._dataService.DispatchRequest<GetAllSecondaryLabelsRequest, ReportListResponse>(new GetAllSecondaryLabelsRequest(),
                response => callback(response.Entities));
        }

        /// <see cref="IWorkstationManagementDataService.GetAreaLocationsForCurrentSite"></see>
        public void GetAreaLocationsForCurrentSite(Action<IList<StockAreaLocationHeaderDTO>> callback)
        {
            // The request is sent with no properties set, so this class supplies no site; any
            // restriction to the current site happens outside this code.
            this._dataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(
                new GetStockAreaLocationsRequest(), response => callback(response.Entities));
        }

        /// <see cref="IWorkstationManagementDataService.GetTransferWorkstationList"></see>
        public void GetTransferWorkstationList(Action<IList<ForeignKeyItem>> callback)
        {
            // The response's Entities is handed on as IList<ForeignKeyItem>, the type callers
            // receive.
            this._dataService.DispatchRequest<GetAllTransferLocationRequest, TransferPointListResponse>(
                new GetAllTransferLocationRequest(), response => callback(response.Entities));
        }

        /// <see cref="IWorkstationManagementDataService.GetHospitalWorkstationList"></see>
        public void GetHospitalWorkstationList(Action<IList<ForeignKeyItem>> callback)
        {
            // Like the area location request, this one carries no site value from this class.
            this._dataService.DispatchRequest<GetAllHosptialBySiteRequest, HospitalListResponse>(
                new GetAllHosptialBySiteRequest(), response => callback(response.Entities));
        }

        #endregion
    }
}
