/*
 * Exposes the packing machine filter to the filter popup; its one editable option, whether
 * inactive machines are included, reads and writes Filter.IncludeInactive directly.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	[Export(typeof(IPackingMachineFilterViewModel))]
	public class PackingMachineFilterViewModel : EditFilterSearchViewModel<PackingMachineFilterDTO>, IPackingMachineFilterViewModel
	{
		public bool IncludeInactive
		{
			get { return Filter.IncludeInactive; }
			set
			{
				// Notifies only on a real change, so setting the same value raises no
				// PropertyChanged.
				if (Filter.IncludeInactive != value)
				{
					Filter.IncludeInactive = value;
					RaisePropertyChanged(() => IncludeInactive);
				}
			}
		}

		public string Title => "Packing Machine Filter";
	}
}
