/*
 * Backs the administration area and its ribbon. Tabs come lazily from the injected menu service.
 * While the view is active, it listens for PackFilterDTO events and tints every "Create Filter"
 * control to show whether a non-default filter is in force. Navigating here reports the module as
 * loaded and opens the inventory management view in the administration display region.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;
using SyvaVan.Client.Modules.Administration.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Administration.ViewModels
{
	[Export(typeof(IAdministrationViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[RegionMemberLifetime(KeepAlive = false)]
	public class AdministrationViewModel : NavigationAwareViewModel, IAdministrationViewModel
	{
		private readonly IAdministrationMenuService _menuService;

		private Collection<TabViewModel> _menuData;

		[ImportingConstructor]
		public AdministrationViewModel(IAdministrationMenuService menuService)
		{
			_menuService = menuService;
		}

		public Collection<TabViewModel> MenuData
		{
			get
			{
				// The collection is built once, on first read, so this instance does not pick up
				// later changes to the service's tabs.
				if (_menuData == null)
				{
					_menuData = new ObservableCollection<TabViewModel>(_menuService.GetAvailableTabs());
				}

				return _menuData;
			}
		}

		private void CheckFilterChanged(PackFilterDTO filter)
		{

			foreach (var tab in MenuData)
			{
				for (int i = 0; i < tab.ControlGroups.Count; i++)
				{

					// Controls are matched by their label text, so if the label changes the
					// highlight no longer applies.
					foreach (var control in tab.ControlGroups[i].Controls.Where(x => x.Label == "Create Filter"))
					{
						control.Background = GetBackground(filter.IsDefaultFilter);
					}
				}
			}

		}
		private Brush GetBackground(bool isDefautFilter)
		{
			// The default filter leaves the button plain, and any other filter gives it an
			// aquamarine tint.
			if (isDefautFilter)
			{
				return Brushes.Transparent;
			}
			else 
			{
				return Brushes.MediumAquamarine;
			}

		}

		protected override void OnViewActivated()
		{
			base.OnViewActivated();
			// The handler is subscribed only while the view is active, and OnViewDeactivated
			// removes the same handler.
			EventAggregator.GetEvent<CompositePresentationEvent<PackFilterDTO>>().Subscribe(CheckFilterChanged);
		}

		protected override void OnViewDeactivated()
		{
			EventAggregator.GetEvent<CompositePresentationEvent<PackFilterDTO>>().Unsubscribe(CheckFilterChanged);
			base.OnViewDeactivated();
			// Clears the child region so the next visit starts from the view opened in
			// OnNavigatedToView.
			DeactivateViewsInRegion("AdministrationMainDisplayRegion");
		}

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			AuthorizationService.OnModuleLoaded(ModuleEnum.Administration);
			// Inventory management is opened as the first child view each time this area is
			// entered.
			NavigateToView("AdministrationMainDisplayRegion", "InventoryManagementView");
		}
	}
}
