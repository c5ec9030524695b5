/*
 * Opens the trolley load view in the popup region, behind an operator scan needing the trolley
 * load-and-unload permission, but only for trolleys at New or Clean status. Any other status
 * raises a notification naming its status description, and a null trolley does nothing.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Services
{
	[Export(typeof(IAutoclaveTrolleyLoadUnloadService))]
	public class AutoclaveTrolleyLoadUnloadService :
		NavigationAwareViewModel, IAutoclaveTrolleyLoadUnloadService
	{
		public void LoadUnloadAutoclaveTrolley(AutoclaveTrolleyHeaderDTO autoclaveTrolley)
		{
			if (autoclaveTrolley == null)
				return;

			switch (autoclaveTrolley.Status)
			{
				case TrackedEntityStatusEnum.TrolleyNew:
				case TrackedEntityStatusEnum.TrolleyClean:
					OpenLoadUnloadScreen(autoclaveTrolley);
					break;
				default:
					var message = string.Format(
						"Unable to proceed as autoclave trolley is at status {0}",
						autoclaveTrolley.StatusDescr);
					RaiseNotificationRequest("Unable to action request", message);
					break;
			}
		}

		private void OpenLoadUnloadScreen(AutoclaveTrolleyHeaderDTO autoclaveTrolley)
		{
			// The trolley id goes in as the string query parameter "id".
			UriQuery query = new UriQuery { { "id", autoclaveTrolley.Id.ToString() } };

			NavigateToViewWithOperatorScan(
				"PopupRegion",
				"AutoclaveTrolleyLoadView",
				new[] { PermissionEnum.Perm_Autoclaving_Trolley_LoadAndUnload },
				query);
		}
	}
}
