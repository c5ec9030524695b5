/*
 * Contract for asking the server for module refresh data and getting the result back through a
 * callback.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.Services
{
 public interface IAuthorisationDataService
 {
  void GetModuleRefresh( Action<ModuleRefreshDTO> callback );
 }
}
