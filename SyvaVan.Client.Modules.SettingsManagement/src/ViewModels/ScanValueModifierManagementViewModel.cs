/*
 * Lists scan value modifiers and starts add, edit, filter, remove and recover actions on them. Add
 * and edit open the same popup, edit passing the selected id as a query value. Unlike the packing
 * machine list, no permission is checked: adding is always allowed, and the other actions depend
 * only on a selected row's active state. The default filter is tied to the user's default site
 * once, when it is created.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	[Export(typeof(IScanValueModifierManagementViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public class ScanValueModifierManagementViewModel :
		SearchResultsViewModel<ScanValueModifierFilterDTO, ScanValueModifierHeaderDTO>, IScanValueModifierManagementViewModel
	{
		#region Fields

		/// <summary>
		/// Built once in the constructor; the edit command is refreshed on selection changes
		/// because its can-execute rule reads the selection.
		/// </summary>
		readonly DelegateCommand _addCommand;
		readonly DelegateCommand _editCommand;
		readonly DelegateCommand _filterCommand;

		#endregion

		#region Constructors

		[ImportingConstructor]
		public ScanValueModifierManagementViewModel(
			)
		{
			_addCommand = new DelegateCommand(AddModifier, CanAddModifier);
			_editCommand = new DelegateCommand(EditModifier, CanEditModifier);
			_filterCommand = new DelegateCommand(FilterModifier);
		}

		#endregion

		#region Properties

		public ICommand AddCommand
		{
			get { return _addCommand; }
		}

		public ICommand EditCommand
		{
			get { return _editCommand; }
		}

		public ICommand FilterCommand
		{
			get { return _filterCommand; }
		}

		public override string Title
		{
			get { return "Scan Value Modifier Management"; }
		}

		#endregion

		#region Command handlers

		void FilterModifier()
		{
			NavigateToView("PopupRegion", "ScanValueModifierFilterView", null, Filter);
		}

		bool CanAddModifier()
		{
			// Always true, so the add command is always enabled and AddModifier never throws.
			return true;
		}

		void AddModifier()
		{
			if (!CanAddModifier())
			{
				throw new InvalidOperationException();
			}
			// No query or parameter is passed, which leaves the popup without an id.
			NavigateToView("PopupRegion", "ScanValueModifierAddEditView", null, null);
		}

		bool CanEditModifier()
		{
			// Only an active selected modifier can be edited.
			return SelectedResult != null && SelectedResult.IsActive;
		}

		void EditModifier()
		{
			if (!CanEditModifier())
			{
				throw new InvalidOperationException();
			}
			var parameters = new UriQuery();
			// Only the id is sent; the popup must load the record itself.
			parameters.Add("id", SelectedResult.Id.ToString());
			NavigateToView("PopupRegion", "ScanValueModifierAddEditView", parameters, null);
		}

		#endregion

		#region Base overrides

		protected override bool CanDeactivate()
		{
			// Removing needs an active selected row and recovering an inactive one, so at most one
			// of the two is enabled for a given row.
			return SelectedResult != null && SelectedResult.IsActive;
		}

		protected override void DispatchDeactivateRequest()
		{
			DataService.DispatchRequest(
				new RemoveScanValueModifierRequest { EntityId = SelectedResult.Id },
				(EmptyResponse response) =>
				{
					// The server response goes to the base deactivation handler.
					OnDispatchedDeactivateRequest(response);
				});
		}

		protected override bool CanActivate()
		{
			return SelectedResult != null && !SelectedResult.IsActive;
		}

		protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
		{
			DataService.DispatchRequest(
				new RecoverScanValueModifierRequest { EntityId = SelectedResult.Id },
				(EmptyResponse response) =>
				{
					callback(response);
				});
		}

		protected override string DeactivateConfirmMessage
		{
			get { return "Are you sure you wish to remove the selected modifier?"; }
		}

		protected override string ActivateConfirmMessage
		{
			get { return "Are you sure you wish to activate the selected modifier?"; }
		}

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			// Adds nothing to the base behaviour.
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override void OnSelectedResultChanged()
		{
			base.OnSelectedResultChanged();
			// Refreshes the edit command's enabled state, since CanEditModifier reads
			// SelectedResult.
			_editCommand.RaiseCanExecuteChanged();
		}

		protected override void CreateDefaultFilter(Action<ScanValueModifierFilterDTO> callback)
		{
			// Wraps the base default filter so the site location is set before the caller receives
			// it; later searches keep whatever site the filter then holds.
			base.CreateDefaultFilter((filter) =>
			{
				filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
				callback(filter);
			});
		}

		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ScanValueModifierHeaderDTO>> callback)
		{
			// The lambda adapts the generic search callback to the concrete modifier search
			// response type.
			DataService.DispatchRequest(
				new SearchScanValueModifierRequest { EntityFilter = Filter },
				(Action<ScanValueModifierSearchResponse>)
					((response) => { callback(response); }));
		}

		#endregion
	}
}
