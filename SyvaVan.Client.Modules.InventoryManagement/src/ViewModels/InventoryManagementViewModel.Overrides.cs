/*
 * Adapts the generic search-results base class to an inventory grid of packs, and adds handlers
 * for booking, version, archive and header commands. The default filter is built asynchronously
 * from the server's pack item types, and every filter change runs a new search that sends a
 * SearchInventoryGridViewRequest. Selection changes make each selection-dependent command re-check
 * whether it can run. Archiving splits the selected active packs into those that can be removed
 * and those held back by loan status or location, then asks for a reason before removing. Popups
 * get ids through a UriQuery and trade data with this view model through the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Utils;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels {
	public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel {
	    /// <summary>
	    /// Returning false tells the base class not to search on its own when the view first loads.
	    /// In this file, searches start from OnFilterChanged.
	    /// </summary>
	    public override bool PerformInitialSearch { get { return false; } }

	    /// <summary>
	    /// The base handling runs first. Then every command whose enabled state depends on the
	    /// selection is re-evaluated. A command missing from this list keeps its old enabled state
	    /// after the selection changes.
	    /// </summary>
	    protected override void OnSelectedResultChanged() {
	        base.OnSelectedResultChanged();

	        this._editInventoryCommand.RaiseCanExecuteChanged();
	        this._viewInventoryDetailsCommand.RaiseCanExecuteChanged();
            this._duplicateInventoryCommand.RaiseCanExecuteChanged();
	        this._repairSendCommand.RaiseCanExecuteChanged();
	        this._serviceSendCommand.RaiseCanExecuteChanged();
	        this._returnCommand.RaiseCanExecuteChanged();
	        this._locateInventoryCommand.RaiseCanExecuteChanged();
	        this._versionsCommand.RaiseCanExecuteChanged();
	        this._missingInventoryCommand.RaiseCanExecuteChanged();
	        this._lockSetsCommand.RaiseCanExecuteChanged();
	        this._unLockSetsCommand.RaiseCanExecuteChanged();
	        this._setPermanentPriorityCommand.RaiseCanExecuteChanged();
	        this._setTemporaryPriorityCommand.RaiseCanExecuteChanged();
	        this._clearPriorityCommand.RaiseCanExecuteChanged();
	        this._addNonConformanceCommand.RaiseCanExecuteChanged();
	        this._addMultiSelectedNonConformanceCommand.RaiseCanExecuteChanged();
	        this._addMultiNonConformanceCommand.RaiseCanExecuteChanged();
	        this._nonConformanceAdhocCommand.RaiseCanExecuteChanged();
	        this._viewNonConformanceCommand.RaiseCanExecuteChanged();
	        this._bulkUpdateCommand.RaiseCanExecuteChanged();
	        this._updateAlertCommand.RaiseCanExecuteChanged();
	        this._quickAddStockCommand.RaiseCanExecuteChanged();
	        this._stockQuickRemoveCommand.RaiseCanExecuteChanged();
			this._quickReplaceStockCommand.RaiseCanExecuteChanged();
			this._assignPackGroupCommand.RaiseCanExecuteChanged();
	        this._addImageCommand.RaiseCanExecuteChanged();
	        this._manageImageCommand.RaiseCanExecuteChanged();
	        this._multipleReOrderCommand.RaiseCanExecuteChanged();
	        this._documentAssistCommand.RaiseCanExecuteChanged();
	        this._printChecklistCommand.RaiseCanExecuteChanged();
            this._printPackLabelsCommand.RaiseCanExecuteChanged();
			this._printTagLabelCommand.RaiseCanExecuteChanged();
			this._printTestCommand.RaiseCanExecuteChanged();
            this._printSelectCommand.RaiseCanExecuteChanged();
	        this._viewLockSetsCommand.RaiseCanExecuteChanged();
	        this._replaceDescriptionCommand.RaiseCanExecuteChanged();

	        this._decontaminationFromPackCommand.RaiseCanExecuteChanged();

	        this._addDocumentCommand.RaiseCanExecuteChanged();
	        this._manageDocumentCommand.RaiseCanExecuteChanged();
	        this._viewDocumentCommand.RaiseCanExecuteChanged();
	        this._viewImageCommand.RaiseCanExecuteChanged();
	        this._addVideoCommand.RaiseCanExecuteChanged();
	        this._manageVideoCommand.RaiseCanExecuteChanged();
	        this._viewVideoCommand.RaiseCanExecuteChanged();
            
            this._bulkImageCommand.RaiseCanExecuteChanged();
	        this._bulkDocumentCommand.RaiseCanExecuteChanged();
	        this._bulkVideoCommand.RaiseCanExecuteChanged();

			this._multipleAddHeaderCommand.RaiseCanExecuteChanged();
			this._packExtraProcessCommand.RaiseCanExecuteChanged();
	        this._bookingShowPackScheduleCommand.RaiseCanExecuteChanged();
			this._decontaminationMultiPackCommand.RaiseCanExecuteChanged();
	    }

	    private void MultipleAddHeader()
		{
            // Both checks must pass, or nothing opens. The grid-limit check uses the edit-header
            // limit and passes false as its second argument.
            if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.PackGridEditHeader, false))
            {
                // With the system setting on, the user first picks a header in a search popup.
                // With it off, the multi-add popup opens straight away with no header preset.
                if (_settingsService.GetSystemSetting<bool>(SystemSettingEnum.UseInventoryProcessingScreenForHeaders))
                {
                    var query = new UriQuery();
                    query.Add("FromFunction", "InventoryManagement");
                    // The subscription is made before the popup opens, so a header chosen there
                    // reaches OnMultiHeaderSelected. That handler removes the subscription again.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Subscribe(OnMultiHeaderSelected);
                    NavigateToView("PopupRegion", "PackItemHeaderSearchView", query);
                }
                else
                {
                    // The ids of all selected rows are captured here. They are published only
                    // after NavigateToView has returned.
                    List<Guid> list = SelectedResults.Select(x => x.Id).ToList();
                    NavigateToView("PopupRegion", "PackItemHeaderMultiAddView");
                    EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Publish(list);
                }
            }
		}

	    private void OnMultiHeaderSelected(PackItemHeaderHeaderDTO newHeader)
	    {
	        // Unsubscribing first means each subscription made in MultipleAddHeader handles at
	        // most one header. A null header then ends the flow without opening anything.
	        EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Unsubscribe(OnMultiHeaderSelected);

	        if (newHeader != null)
	        {
                // The selection is read when the header arrives, not when MultipleAddHeader
                // started. Any change in between is what gets published.
                List<Guid> list = SelectedResults.Select(x => x.Id).ToList();

                var query = new UriQuery();
                // The chosen header's id and description go to the multi-add view as query
                // parameters. The selected pack ids follow as a published event.
                query.Add("id", newHeader.Id.ToString());
                query.Add("HeaderDescription", newHeader.Description);

                NavigateToView("PopupRegion", "PackItemHeaderMultiAddView", query);

	            EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Publish(list);
	        }
	    }

	    #region Booking Commands

        private bool CanBookingShowPackSchedule()
        {
            // The command needs exactly one selected row, and that row must be active.
            return SelectedResults != null && SelectedResults.Count() == 1 && SelectedResult.IsActive == true;
        }

        private void BookingShowPackSchedule()
        {
            // Each command body checks its own can-execute rule again and throws if called while
            // it should be disabled.
            if (!CanBookingShowPackSchedule()) { throw new InvalidOperationException(); }

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "BookingPackScheduleView", query);
        }

        private bool CanBookingSeedDatabase()
        {
            // This depends only on the booking licence and site admin rights, never on the grid
            // selection.
            return AuthorizationService.IsBookingModuleLicenced && AuthorizationService.HasCaldaLiaSiteAdminRights;
        }

        private void BookingSeedDatabase()
        {
            if (!CanBookingSeedDatabase()) { throw new InvalidOperationException(); }
            // {0} is a newline and appears twice, which puts a blank line before the question.
            string message = string.Format("This will send updates for all settings, routes, CPs to the cosmos database{0}{0}Do you want to proceed?", Environment.NewLine);
            RaiseConfirmInteractionRequest("Seed Database", message, "Seed", "Cancel", (bool confirmed) =>
            {
                if (confirmed)
                {
                    var request = new SeedBookingDatabaseRequest();

                    DataService.DispatchRequest<SeedBookingDatabaseRequest, SeedBookingDatabaseResponse>(request,
                        (response) =>
                        {
                            // A response that is not a success shows nothing at all.
                            if (response.IsSuccess)
                            {
                                // Each count goes on its own line. For example, SiteCount 2 and
                                // RouteCount 5 give "Sent updates for", then "2 site(s)", then "5
                                // route(s)", and so on.
                                var confirmMessage = string.Format("Sent updates for{0}{1} site(s){0}{2} route(s){0}{3} consultant preference(s){0}{4} procedure clusters(s)",
                                    Environment.NewLine, response.SiteCount, response.RouteCount, response.ConsultantPreferenceCount, response.ProcedureExtraCount);

                                RaiseNotificationRequest("Seeding Messages Sent", confirmMessage);
                            }
                        });
                }
            });
        }

	    #endregion Booking Commands

        #region Versions Commands

        private bool CanVersionControl()
        {
            // The command needs exactly one selection and the PackVersions permission, so First()
            // below is that single row.
            return SelectedResults != null && SelectedResults.Count() == 1 && this.AuthorizationService.HasPermission(PermissionEnum.PackVersions);
        }

        private void VersionsControl()
        {
            if (!CanVersionControl()) { throw new InvalidOperationException(); }

            var query = new UriQuery();
            query.Add("id", SelectedResults.First().Id.ToString());
            NavigateToView("PopupRegion", "VersionManagementView", query);
        }

        #endregion Versions Commands

        #region View Archived Packs Commands

        private bool CanViewArchivedPacks()
        {
            // The permission is the only requirement. What gets opened depends on the selection.
            return this.AuthorizationService.HasPermission(PermissionEnum.ArchivedPackView);
        }

        private void ViewArchivedPacks()
        {
            if (!CanViewArchivedPacks()) { throw new InvalidOperationException(); }

            // An inactive, that is archived, selected row opens the archive view on its
            // PackDetailId rather than its Id. No selection, or an active one, opens the view with
            // no id.
            if (SelectedResult != null && !SelectedResult.IsActive)
            {
                var query = new UriQuery();
                query.Add("id", SelectedResult.PackDetailId.ToString());
                NavigateToView("PopupRegion", "ArchivedPackManagementView", query);
            }
            else
            {
                NavigateToView("PopupRegion", "ArchivedPackManagementView");
            }
        }

        #endregion View Archived Packs Commands

        /// <summary>
        /// The caller's callback runs only after the pack item types arrive. The filter it receives
        /// always has IsTemplate false.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback) {
			base.CreateDefaultFilter((PackFilterDTO filter) => {
				filter.IsTemplate = false;

				_dataService.GetAllPackItemTypes(
					(packItems) => {
						// If several types are marked as default, the first one wins. If none is,
						// the filter keeps no pack item type and the item defaults are not
						// applied.
						LookupHeaderDTO defaultPackItemType = packItems.FirstOrDefault(pi => pi.IsDefault);

						if (defaultPackItemType != null) {
							filter.PackItemTypeId = defaultPackItemType.Id;

							_packItemService.SetPackItemDefaults(filter);
						}                       

						// The callback is called whether or not a default type was found.
						callback(filter);
					}, false);
			});
		}

	    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback) {
	        // The flag is true only while the base navigation handling runs, and is cleared once
	        // it returns.
	        _ignoreToggleFilterSearch = true;
	        base.OnNavigatedToView(navigationContext, callback);
	        _ignoreToggleFilterSearch = false;
	    }

        public override void OnFilterChanged(PackFilterDTO filter) {
            base.OnFilterChanged(filter);
            // IncludeInactive is copied from the new filter before searching. Every filter change,
            // including one made during navigation, then runs a search.
            IncludeInactive = filter.IncludeInactive;

            Search();
        }

        /// <summary>
        /// Coming back to this view leaves the existing results as they are.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView { get { return false; } }

		protected override void DispatchSearchRequest(Action<SearchEntityResponse<InventoryGridDTO>> callback) {
			var request = new SearchInventoryGridViewRequest();
			request.EntityFilter = Filter;

			// The request carries the current Filter. The InventoryGridSearchResponse is handed to
			// the callback as its base SearchEntityResponse type.
			DataService.DispatchRequest<SearchInventoryGridViewRequest, InventoryGridSearchResponse>(request, callback);
		}

        protected override void AfterResultsSet()
        {
            // These three commands depend on the result set rather than the selection, so they are
            // refreshed here before the base handling.
            this._printBarcodeByCodeCommand.RaiseCanExecuteChanged();
            this._printBarcodeByGIAICommand.RaiseCanExecuteChanged();
            this._costAdjustmentCommand.RaiseCanExecuteChanged();

            base.AfterResultsSet();
        }

        protected override bool CanDeactivate()
        {
            // At least one selected row must be active. Inactive rows may also be selected, but
            // they are ignored by the archive steps.
            return SelectedResults != null && SelectedResults.Any(p => p.IsActive == true) && this.AuthorizationService.HasPermission(PermissionEnum.InventoryArchive);
        }

        protected override string DeactivateConfirmMessage
        {
            get
            {
                // Each read of this property makes a blocking server call. The call asks whether
                // any selected active pack belongs to a consultant preference.
                CheckPackInConsultantPreferenceRequest request = new CheckPackInConsultantPreferenceRequest();
                request.PackIds = SelectedResults.Where(x => x.IsActive).Select(p => p.Id).ToList();

                BooleanResponse response = DataService.DispatchRequest<CheckPackInConsultantPreferenceRequest, BooleanResponse>(request);

                // The wording is chosen by the count of all selected rows, inactive ones included.
                // For example, one active and one inactive row get the plural message.
                if (SelectedResults.Count() > 1)
                {
                    if (response.Response)
                        return "One of more of the items are part of a consultant preference." + Environment.NewLine + "Are you sure you wish to archive the selected records?";
                    else
                        return "Are you sure you wish to archive the selected records?";
                }
                else
                {
                    if (response.Response)
                        return "This item is part of a consultant preference." + Environment.NewLine + "Are you sure you wish to archive the selected record?";
                    else
                        return "Are you sure you wish to archive the selected record?";
                }
            }
        }

        protected override void DispatchDeactivateRequest() {
            // Exactly one active row takes the single-item path, even if inactive rows are also
            // selected. On this path, only the location is checked.
            if (SelectedResults.Count(p => p.IsActive == true) == 1) {
                // Guid.Empty means the item has no current location. Locations of type Pnp or
                // Quarantine do not block archiving.
                if (SelectedResult.CurrentLocationId != Guid.Empty && SelectedResult.CurrentLocationType != TrackedEntityTypeEnum.Pnp && SelectedResult.CurrentLocationType != TrackedEntityTypeEnum.Quarantine) {
                    string message = "Unable to archive selected Item as it is currently assigned to: " + Environment.NewLine + SelectedResult.CurrentLocation;
                    RaiseNotificationRequest("Unable to Remove", message);
                }
                else if (CheckOwnerSite(false))
                {
                    // The archive reason is limited to 50 characters and starts empty. It is sent
                    // with the removal as its deactivation reason.
                    RaiseQuickTextRequest("Enter Reason", new QuickTextDTO { UserPrompt = "Please enter the reason for archiving the Item", MaxQuickTextLength = 50, QuickText = string.Empty }, (confirmed, content) => PerformDeactivation(new List<Guid> { SelectedResults.First(p => p.IsActive).Id }, confirmed, content));
                }
            }
            else if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.InventoryRemoval, false))
            {
                // The two lists of held-back items are filled together, so index i in
                // locationNames belongs to notUnlocatedPacks[i].
                var IdList = new List<Guid>();
                var notUnlocatedPacks = new List<InventoryGridDTO>();
                var locationNames = new List<string>();

                foreach (var p in SelectedResults.Where(p => p.IsActive == true))
                {
                    // A set is held back if it is on loan, or if it sits at a
                    // tracked location other than Pnp or Quarantine. Only the remaining sets are
                    // sent for the nonconformance check and archived.
                    if (p.LoanStatus != PackLoanStatusEnum.NotLoaned || (p.CurrentLocationId != Guid.Empty && p.CurrentLocationType != TrackedEntityTypeEnum.Pnp && p.CurrentLocationType != TrackedEntityTypeEnum.Quarantine))
                    {
                        notUnlocatedPacks.Add(p);
                        locationNames.Add(p.CurrentLocation);
                    }
                    else
                    {
                        IdList.Add(p.Id);
                    }
                }

                // The reason prompt and the notification about held-back items can both be raised
                // in one call. If every active item is held back, only the notification appears.
                if (IdList.Any())
                {
                    RaiseQuickTextRequest("Enter Reason", new QuickTextDTO { UserPrompt = "Please enter the reason for archiving the Items", MaxQuickTextLength = 50, QuickText = string.Empty }, (confirmed, content) => PerformDeactivation(IdList, confirmed, content));
                }

                if (notUnlocatedPacks.Any())
                {
                    string message = "Unable to archive the following Items as they are currently: " + Environment.NewLine;

                    for (int i = 0; i < notUnlocatedPacks.Count; i++)
                    {
                        var item = notUnlocatedPacks[i];
                        // Sets that are not loaned were held back only because of their location,
                        // so their location is shown. All other held-back sets are reported as
                        // loaned. For example, two held-back sets give two lines, one "is at
                        // <location>" and one "is loaned".
                        if (item.LoanStatus == PackLoanStatusEnum.NotLoaned)
                        {
                            // The message grows by one line per held-back item. For example, item
                            // A at Theatre 1 adds "A is at Theatre 1" and a newline.
                            message = message + item.Description + " is at " + locationNames[i] + Environment.NewLine;
                        }
                        else
                        {
                            message = message + item.Description + " is loaned" + Environment.NewLine;
                        }
                    }

                    RaiseNotificationRequest("Unable to Archive", message);
                }
            }
        }

        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
		{
            // A null response skips the base handling, so none of the base class's after-archive
            // steps run.
            if (response != null)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
        }

		/// <summary>
		/// These subscriptions are made each time the view is activated. Imported and duplicated
		/// packs are both handled by OnPackImported.
		/// </summary>
		protected override void OnViewActivated() {
            base.OnViewActivated();

            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(OnPackSaved);
            EventAggregator.GetEvent<Infrastructure.Events.PackCreatedEvent>().Subscribe(OnPackCreated);
            EventAggregator.GetEvent<Infrastructure.Events.PackImportEvent>().Subscribe(OnPackImported);
            EventAggregator.GetEvent<Infrastructure.Events.PackDuplicateEvent>().Subscribe(OnPackImported);
        }
    }
}
