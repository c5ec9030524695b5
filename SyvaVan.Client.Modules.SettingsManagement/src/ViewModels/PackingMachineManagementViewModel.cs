/*
 * Lists packing machines of one type and starts add, edit, filter, remove and recover actions on
 * them. The type comes from the "MachineType" navigation value and drives the title and every
 * search. Add and edit open the same popup, passing the type back as a query value. Each action
 * checks a permission, and edit, remove and recover also need a selected row in the right active
 * state.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP;
using SyvaVan.Common.Validation.IAP.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	[Export(typeof(IPackingMachineManagementViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public class PackingMachineManagementViewModel : SearchResultsViewModel<PackingMachineFilterDTO, PackingMachineHeaderDTO>,
		IPackingMachineManagementViewModel
	{
		#region Fields

		private DelegateCommand _addCommand;
		private DelegateCommand _editCommand;
		private DelegateCommand _filterCommand;

		/// <summary>
		/// Set on each navigation and read by Title, the search request and the add and edit
		/// queries.
		/// </summary>
		private PackingMachineTypeEnum _machineType;


		#endregion

		#region Constructors

		[ImportingConstructor]
		public PackingMachineManagementViewModel()
		{
			_addCommand = new DelegateCommand(
				Add,
				CanAdd);
			_editCommand = new DelegateCommand(
				Edit,
				CanEdit);
			_filterCommand = new DelegateCommand(FilterPackingMachine);
		}

		#endregion

		#region Properties

		public override string Title
		{
			get
			{
				// Title is computed from _machineType and has no setter, so a change to
				// _machineType must be announced by hand.
				switch (_machineType) 
				{
					case PackingMachineTypeEnum.VacuumPackMachine:
						return "Vacuum Packing Machines Management";
					case PackingMachineTypeEnum.TyphoonPackMachine:
						return "Typhoon Machines Management";
					default:
						return "Packing Machines Management";
				}
			}
		}

		public ICommand AddCommand
		{
			get { return _addCommand; }
		}

		private bool CanAdd()
		{
			return AuthorizationService.HasPermission(PermissionEnum.PackingMachineAdd);
		}

		private void Add()
		{
			// Executing without the add permission throws rather than opening the popup.
			if (!CanAdd())
				throw new InvalidOperationException();
			UriQuery query = new UriQuery();
			query.Add("MachineType", _machineType.ToString());
			NavigateToView("PopupRegion", 
				"PackingMachineAddEditView", query, null);
		}

		public ICommand EditCommand
		{
			get { return _editCommand; }
		}

		private bool CanEdit()
		{
			// Editing needs a selected row that is active, plus the edit permission; inactive rows
			// must be recovered first.
			return SelectedResult != null &&
				SelectedResult.IsActive && 
				AuthorizationService.HasPermission(PermissionEnum.PackingMachineEdit);
		}

		private void Edit()
		{
			if (!CanEdit())
				throw new InvalidOperationException();
			UriQuery query = new UriQuery();
			query.Add("id", SelectedResult.Id.ToString());
			query.Add("MachineType", _machineType.ToString());
			// Sends the names of all rows currently in Results along with the navigation, for
			// example two rows named "A" and "B" give ["A", "B"].
			var existingNames = Results.Select(i => i.Name).ToList();
			NavigateToView("PopupRegion", 
				"PackingMachineAddEditView", query, existingNames);
		}

		public ICommand FilterCommand
		{
			get { return _filterCommand; }
		}

		private void FilterPackingMachine()
		{
			// The current Filter object is passed to the popup, so edits made there act on this
			// screen's filter.
			NavigateToView("PopupRegion", "PackingMachineFilterView", null, Filter);
		}

		#endregion

		#region Base overrides
		
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			string type = GetValueFromContext("MachineType");
			_machineType = (PackingMachineTypeEnum)Enum.Parse(typeof(PackingMachineTypeEnum), type);
			// Raised after _machineType changes so the bound title shows the new type.
			RaisePropertyChanged(() => Title);
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override void OnSelectedResultChanged()
		{
			base.OnSelectedResultChanged();
			// CanEdit depends on the selection, so the edit button's enabled state is refreshed
			// whenever the selected row changes.
			_editCommand.RaiseCanExecuteChanged();
		}

		protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackingMachineHeaderDTO>> callback)
		{
			// Both fields are overwritten on every search, so whatever the filter popup holds for
			// site location or machine type is replaced by the user's default site and this
			// screen's type.
			Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
			Filter.PackingMachineType = _machineType;
			// The cast passes the generic search callback as the handler for the concrete packing
			// machine search response.
			DataService.DispatchRequest(
				new SearchPackingMachineRequest { EntityFilter = Filter }, (Action<PackingMachineSearchResponse>)callback);
		}

		protected override bool CanDeactivate()
		{
			return SelectedResult != null && SelectedResult.IsActive &&
				AuthorizationService.HasPermission(PermissionEnum.PackingMachineRemove);
		}

		protected override void DispatchDeactivateRequest()
		{
			DataService.DispatchRequest(
				new RemovePackingMachineRequest { EntityId = SelectedResult.Id },
				(EmptyResponse response) =>
				{
					OnDispatchedDeactivateRequest(response);
				});
		}

		protected override bool CanActivate()
		{
			// Recovering needs an inactive selected row and uses the same PackingMachineRemove
			// permission as removing.
			return SelectedResult != null && !SelectedResult.IsActive &&
				AuthorizationService.HasPermission(PermissionEnum.PackingMachineRemove);
		}

		protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
		{
			DataService.DispatchRequest(
				new RecoverPackingMachineRequest { EntityId = SelectedResult.Id },
				(EmptyResponse response) =>
				{
					callback(response);
				});
		}

		#endregion
	}
}
