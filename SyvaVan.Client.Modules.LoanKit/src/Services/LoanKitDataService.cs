using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses.Loan;
using SyvaVan.Common.Requests.Loan;

namespace SyvaVan.Client.Modules.LoanKit.Services
{
    /// <summary>
    /// The loan kit data service
    /// </summary>
    [Export(typeof(ILoanKitDataService))]
    public sealed class LoanKitDataService : ILoanKitDataService
    {
        /// <summary>
        /// The dispatcher service used to get data from the server
        /// </summary>
        private readonly IDispatcherService _dataService;

        /// <summary>
        /// Constructor which takes imports the server dispatcher
        /// </summary>
        /// <param name="dataService">
        /// The dispatcher service that is shared and used to get data from the server
        /// </param>
        [ImportingConstructor]
        public LoanKitDataService(IDispatcherService dataService)
        {
            // The dispatcher is shared by the whole client and is passed in through MEF, not
            // created here.
            _dataService = dataService;
        }

        #region Consultant

        /// <summary>
        /// Retrieve all consultants
        /// </summary>
        /// <param name="callback">
        /// Action to be excuted once response is received
        /// </param>
        public void GetAllConsultants(Action<IList<ConsultantListDTO>> callback)
        {
            // The callback receives only the entity list. It is called on every response, and the
            // list passes through unchanged even if it is null or empty.
            _dataService.DispatchRequest<GetAllConsultantRequest, ConsultantListResponse>(
                new GetAllConsultantRequest(),
                response => callback.Invoke(response.Entities));
        }

        #endregion

        #region Procedure

        /// <summary>
        /// Retrieve all procedures
        /// </summary>
        /// <param name="callback">
        /// Action to be excuted once response is received
        /// </param>
        public void GetAllProcedures(Action<IList<ProcedureListDTO>> callback)
        {
            // Procedures are fetched in the same way as consultants: the whole list comes back in
            // one response with no filtering.
            _dataService.DispatchRequest<GetAllProcedureRequest, ProcedureListResponse>(
                new GetAllProcedureRequest(),
                response => callback.Invoke(response.Entities));
        }

        #endregion
    }
}
