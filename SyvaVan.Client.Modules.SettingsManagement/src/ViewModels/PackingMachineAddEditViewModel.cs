/*
 * Backs the popup form that adds or edits one packing machine. The machine type comes from the
 * navigation query and picks the form title; on add it is also stamped onto the new record. On
 * edit the record is fetched by id and replaces Model before the navigation callback runs. Saving
 * sends Model to the server, checked against an add or edit permission, and hands back the entity
 * the server returns.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP;
using SyvaVan.Common.Validation.IAP.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	[Export(typeof(IPackingMachineAddEditViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public class PackingMachineAddEditViewModel : AddEditRecordViewModel<PackingMachineFullDTO>, IPackingMachineAddEditViewModel
	{
		#region Fields

		/// <summary>
		/// Held from the constructor but not read by any member shown here.
		/// </summary>
		private readonly ISettingsManagementDataService _settingsManDataService;
		private readonly ILookupsDataService _lookupsDataService;

		/// <summary>
		/// Parsed from the "MachineType" query value on each navigation; the add and edit hooks
		/// read it to pick the title and the type of a new record.
		/// </summary>
		private PackingMachineTypeEnum _machineType;
		#endregion

		#region Constructors

		[ImportingConstructor]
		public PackingMachineAddEditViewModel(
			ISettingsManagementDataService settingsManDataService,
			IPackingMachineNameValidator packingMachineNameValidator,
			ILookupsDataService lookupsDataService)
		{
			_settingsManDataService = settingsManDataService;
			_lookupsDataService = lookupsDataService;
			// The injected name validator is passed into the record validator, so name checks run
			// as part of validating the whole Model.
			Validator = new PackingMachineValidator(packingMachineNameValidator);
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return Model.Name; }
			set
			{
				// Skips the assignment and change notification when the value is unchanged, so
				// re-binding the same text does not raise PropertyChanged.
				if (Model.Name != value)
				{
					Model.Name = value;
					RaisePropertyChanged(() => Name);
				}
			}
		}

		#endregion

		#region Base overrides

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			string type = GetValueFromContext("MachineType");
			// Enum.Parse throws if the query value is missing or is not a member name; the list
			// screen passes _machineType.ToString(), for example "TyphoonPackMachine", which
			// parses back to the same member.
			_machineType = (PackingMachineTypeEnum)Enum.Parse(typeof(PackingMachineTypeEnum), type);
			switch (_machineType)
			{
				case PackingMachineTypeEnum.VacuumPackMachine:
					Title = "Edit Vacuum Packing Machine";
					break;
				case PackingMachineTypeEnum.TyphoonPackMachine:
					Title = "Edit Typhoon Machine";
					break;
				default:
					Title = "Edit Packing Machine";
					break;
			}
			
			// The base call comes after _machineType is set, so the add and edit hooks, which read
			// the field, see this navigation's type.
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override void OnNavigateToViewForAdding()
		{
			base.OnNavigateToViewForAdding();
			switch (_machineType)
			{
				case PackingMachineTypeEnum.VacuumPackMachine:
					Title = "Add Vacuum Packing Machine";
					break;
				case PackingMachineTypeEnum.TyphoonPackMachine:
					Title = "Add Typhoon Machine";
					break;
				default:
					Title = "Add Packing Machine";
					break;
			}
			// Set after the base call, on the Model that is in place once the base has run, so a
			// new record carries the type the list screen passed in.
			Model.MachineType = _machineType;
		}
		
		protected override void CreateDefaultModel()
		{
			// New records start active.
			Model = new PackingMachineFullDTO { IsActive = true };
		}

		protected override void OnNavigateToViewForEditing(Guid id, Action callback)
		{
			switch (_machineType)
			{
				case PackingMachineTypeEnum.VacuumPackMachine:
					Title = "Edit Vacuum Packing Machine";
					break;
				case PackingMachineTypeEnum.TyphoonPackMachine:
					Title = "Edit Typhoon Machine";
					break;
				default:
					Title = "Edit Packing Machine";
					break;
			}

			DataService.DispatchRequest( new GetPackingMachineRequest { EntityId = id }, 
				(PackingMachineResponse response) =>
			{
				// The server's copy replaces Model, and callback runs only after the response
				// arrives, so the form is not finished loading until then.
				Model = response.Entity;
				callback();
			});
		}

		protected override PermissionEnum GetSavePermission()
		{
			// Not editing means adding, so a new machine needs PackingMachineAdd and an existing
			// one PackingMachineEdit.
			if (!IsEditing)
			{
				return PermissionEnum.PackingMachineAdd;
			}
			else
			{
				return PermissionEnum.PackingMachineEdit;
			}
		}
		
		protected override void DispatchSaveRequest(Action<PackingMachineFullDTO> onSaved)
		{
			DataService.DispatchRequest( new SavePackingMachineRequest { Entity = Model },
				(PackingMachineResponse response) =>
				{
					// onSaved receives the entity returned by the server, not the local Model.
					onSaved(response.Entity);
				});
		}

		#endregion
	}
}
