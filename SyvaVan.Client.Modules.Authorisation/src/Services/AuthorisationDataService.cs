/*
 * Requests refresh data for the active module from the dispatcher and hands the returned entity to
 * the caller's callback. The module and workstation ids come from the authorization service at
 * call time.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.Services
{
    [Export(typeof(IAuthorisationDataService))]
    public class AuthorisationDataService : IAuthorisationDataService
    {
        private readonly IDispatcherService _dataService;
        private readonly IAuthorizationService _authorizationService;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [ImportingConstructor]
        public AuthorisationDataService(IDispatcherService dataService, IAuthorizationService authorizationService)
        {
            _dataService = dataService;
            _authorizationService = authorizationService;
        }

        public void GetModuleRefresh(Action<ModuleRefreshDTO> callback)
        {
            try
            {
                // The boolean argument's meaning is defined by the dispatcher. The catch covers
                // only exceptions that reach this call, which are logged and swallowed, so the
                // caller gets no error signal.
                _dataService.DispatchRequest<GetModuleRefreshRequest, ModuleRefreshResponse>(
                    true,
                    new GetModuleRefreshRequest { EntityId = _authorizationService.ActiveModuleId, WorkstationId = _authorizationService.WorkstationId },
                    response =>
                    {
                        // Only the response's Entity reaches the callback.
                        callback(response.Entity);
                    });
            }
            catch (Exception ex)
            {
                // The message joins type, method and module id with tildes, e.g.
                // "…AuthorisationDataService~GetModuleRefresh~7".
                log.Debug(string.Format("{0}~{1}~{2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, _authorizationService.ActiveModuleId.ToString()), ex);
            }
        }
    }
}
