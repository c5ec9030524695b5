/*
 * Lists offsite-received records for maintenance and lets the user filter them, change the
 * quantity of one record, or remove the selected records. Both changes go through a prompt first.
 * On confirmation, a request goes through the data service and its callback re-runs Search so the
 * grid matches the server. Selection changes re-evaluate whether the two commands are enabled, and
 * every search forces the filter's NvalneNixableOnly flag on.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
	[Export(typeof(ITransferMaintenanceViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public class TransferMaintenanceViewModel : SearchResultsViewModel<OffsiteReceivedFilterDTO, OffsiteReceivedDTO>, ITransferMaintenanceViewModel
	{
		private readonly DelegateCommand _filterCommand;
		private readonly DelegateCommand _editQuantityCommand;
		private readonly DelegateCommand _removePackCommand;

		[ImportingConstructor]
		public TransferMaintenanceViewModel()
		{
			// Filtering is always available, so it has no can-execute predicate; the other two
			// commands are gated by the current selection.
			_filterCommand = new DelegateCommand(FilterItem);
			_editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
			_removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
		}

		public ICommand FilterCommand
		{
			get { return _filterCommand; }
		}

		public ICommand EditQuantityCommand
		{
			get { return _editQuantityCommand; }
		}

		public ICommand RemovePackCommand
		{
			get { return _removePackCommand; }
		}

		public override string Title
		{
			get { return "Non Trackable Item Maintenance"; }
		}

		private void FilterItem()
		{
			// Opens the filter view in the popup region and hands it the current Filter as its
			// parameter.
			base.NavigateToView("PopupRegion", "TransferMaintenanceFilterView", null, base.Filter);
		}

		private bool CanEditQuantity()
		{
			// Needs a focused result and fewer than two selected rows. For example, one selected
			// row passes and two fail, so a quantity edit always targets a single record.
			return (base.SelectedResult != null)
				&& (base.SelectedResults.Count() < 2);
		}

		private void EditQuantity()
		{
			// Guards against Execute being invoked directly while disabled, since the command's
			// enablement is only refreshed on selection changes.
			if (!CanEditQuantity())
			{
				throw new InvalidOperationException();
			}

			// The prompt is seeded with the current quantity, and nothing is sent if the user
			// cancels. The callback reads SelectedResult when it runs, so the id comes from the
			// selection at confirmation time.
			base.RaiseEditQuantityRequest("Edit Quantity", base.SelectedResult.Quantity, (confirmed, newQuantity) =>
			{
				if (confirmed)
				{
					this.DataService.DispatchRequest<TransferUpdateQuantityRequest, Common.Responses.EmptyResponse>(new TransferUpdateQuantityRequest() { EntityId = base.SelectedResult.Id, Quantity = newQuantity }, (response) =>
					{
						// Re-queries rather than patching the row locally, so the grid shows the
						// quantity as saved.
						this.Search();
					});
				}
			});
		}

		private bool CanRemovePack()
		{
			// Any selection of one or more rows enables removal.
			return base.SelectedResults.Any();
		}

		private void RemovePack()
		{
			if (!CanRemovePack())
			{
				throw new InvalidOperationException();
			}

			string prompt = "Please confirm you want to remove the selected non trackable Items from this location";
			base.RaiseConfirmInteractionRequest("Remove Non Trackable Items", prompt, this.ProcessResponse);
		}

		private void ProcessResponse(bool confirmed)
		{
			if (!confirmed)
				return;

			// Sends the ids of every selected row in one request, then re-runs the search so the
			// removed rows drop out of the results.
			this.DataService.DispatchRequest<TransferRemovePacksRequest, Common.Responses.EmptyResponse>(
				new TransferRemovePacksRequest()
				{
					EntityIds = base.SelectedResults.Select(x => x.Id).ToList()
				},
			(response) =>
			{
				this.Search();
			});
		}

		public override bool RefreshWhenNavigatedBackToView
		{
			get { return true; }
		}

		protected override void OnSelectedResultChanged()
		{
			base.OnSelectedResultChanged();

			// Both commands depend on the selection, so bound controls must be told to re-query
			// CanExecute whenever it changes.
			_removePackCommand.RaiseCanExecuteChanged();
			_editQuantityCommand.RaiseCanExecuteChanged();
		}

		protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<OffsiteReceivedDTO>> callback)
		{
			// Set on every search, so the flag stays on even if the filter popup changed it.
			base.Filter.NvalneNixableOnly = true;

			base.DataService.DispatchRequest<SearchOffsiteReceivedRequest, OffsiteReceivedSearchResponse>(
				new SearchOffsiteReceivedRequest() { EntityFilter = base.Filter },
				callback
			);
		}

		protected override void OnViewDeactivated()
		{
			// Publishes a null TransferReceiveDTO to subscribers of that event, then lets the base
			// class finish deactivation.
			base.EventAggregator.GetEvent<CompositePresentationEvent<TransferReceiveDTO>>().Publish(null);
			base.OnViewDeactivated();
		}
	}
}
