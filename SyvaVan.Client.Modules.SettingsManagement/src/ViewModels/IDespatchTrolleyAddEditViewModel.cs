/*
 * Exposes a single command for choosing a transfer point on the despatch trolley add or edit
 * screen; the interface inherits no search-results contract.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	public interface IDespatchTrolleyAddEditViewModel {

		#region Commands
		#region SelectTransferPointCommand
		ICommand SelectTransferPointCommand { get; }
		#endregion
		#endregion
	}
}
