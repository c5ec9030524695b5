/*
 * Decides whether a chosen autoclave may be loaded or unloaded and, if so, opens the matching view
 * in the popup region behind an operator scan. LoadUnloadAutoclave checks, in order, that the
 * autoclave is active, that it is in service, its status and then the area mode from
 * AuthorizationService, raising a notification at the first failed check. OpenLoadUnloadScreen
 * picks the view and passes the autoclave id. GetLoadUnloadPermission supplies the one permission
 * the scan must grant.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Services
{
	[Export(typeof (IAutoclaveLoadUnloadService))]
	public class AutoclaveLoadUnloadService :
		NavigationAwareViewModel, IAutoclaveLoadUnloadService
	{
		public void LoadUnloadAutoclave(AutoclaveHeaderDTO autoclave)
		{
			// A null autoclave is ignored silently, with no notification raised.
			if (autoclave == null)
				return;

			if (autoclave.IsActive == false)
			{
				RaiseNotificationRequest(autoclave.Name, "Autoclave is not Active");
				return;
			}
			if (autoclave.OutOfService)
			{
				RaiseNotificationRequest(autoclave.Name, "Autoclave is Out Of Service");
				return;
			}

			// Four statuses count as load work, so Unloading also opens the load view; only
			// Finished leads to the unload view.
			switch (autoclave.Status)
			{
				case TrackedEntityStatusEnum.AutoclaveLoading:
				case TrackedEntityStatusEnum.AutoclaveReadytoload:
				case TrackedEntityStatusEnum.AutoclaveLoadedReadytoRun:
				case TrackedEntityStatusEnum.AutoclaveUnloading:
					if (AuthorizationService.AutoclaveAreaMode == AutoclaveAreaModeEnum.Load ||
						AuthorizationService.AutoclaveAreaMode == AutoclaveAreaModeEnum.LoadAndUnload)
					{
						OpenLoadUnloadScreen(autoclave, false);
					}
					else
					{
						RaiseNotificationRequest("Load Autoclave",
							"The Load Autoclave function is not enabled for this area");
					}
					break;
				case TrackedEntityStatusEnum.AutoclaveFinished:
					// An area in LoadAndUnload mode passes both this check and the load check.
					if (AuthorizationService.AutoclaveAreaMode == AutoclaveAreaModeEnum.Unload ||
						AuthorizationService.AutoclaveAreaMode == AutoclaveAreaModeEnum.LoadAndUnload)					{
						OpenLoadUnloadScreen(autoclave, true);
					}
					else
					{
						RaiseNotificationRequest("Unload Autoclave",
							"The Unload Autoclave function is not enabled for this area");
					}
					break;
				default:
					var message = string.Format(
						"Unable to proceed as autoclave is at status {0}",
						autoclave.StatusDescr);
					RaiseNotificationRequest("Unable to action request", message);
					break;
			}
		}

		private void OpenLoadUnloadScreen(AutoclaveHeaderDTO autoclave, bool isUnloading)
		{
			// The id travels as a string query parameter named "id", so Id 42 is sent as id=42.
			UriQuery query = new UriQuery { { "id", autoclave.Id.ToString() } };

			var viewName = "AutoclaveLoadView";
			if (isUnloading == true)
			{
				viewName = "AutoclaveUnloadView";
			}

			NavigateToViewWithOperatorScan(
				"PopupRegion",
				viewName,
				GetLoadUnloadPermission(isUnloading),
				query);
		}

		private PermissionEnum[] GetLoadUnloadPermission(bool isUnloading)
		{
			var permission = PermissionEnum.None;
			if (isUnloading == true)
			{
				permission = PermissionEnum.Perm_Autoclaving_Unload;
			}
			else
			{
				permission = PermissionEnum.Perm_Autoclaving_Load;
			}
			return new[]
				{
					permission
				};
		}
	}
}
