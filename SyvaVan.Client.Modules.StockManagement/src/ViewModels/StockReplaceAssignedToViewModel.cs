/*
 * Drives a popup that replaces one stock item with another across the pack items that contain it.
 * Navigation supplies the pack filter (from the popup region's context) and the new stock id and
 * name (from parameters). InitViewData then searches for matching pack items when a filter is
 * present and builds a confirmation message. Either command collects pack ids, asks for versioning
 * details through an interaction request and dispatches one bulk update. The update's response
 * either closes the popup or shows an error. The state shared between these steps is
 * _packsToUpdate, _packVersionChange and ReplacePackList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Client.Modules.StockManagement.Views;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    [Export(typeof(IStockReplaceAssignedToViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockReplaceAssignedToViewModel : NavigationAwareViewModel, IStockReplaceAssignedToViewModel
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor and exposed through the ICommand properties, so the view
        /// binds to the same instances for the view model's lifetime.
        /// </summary>
        private readonly DelegateCommand _replaceAllCommand;
        private readonly DelegateCommand _replaceActiveCommand;

        /// <summary>
        /// Used only in the confirmation text; it is taken straight from the navigation parameter,
        /// so it is whatever that parameter holds.
        /// </summary>
        public string _newStockName;

        /// <summary>
        /// Set only when the NewStockId parameter is non-empty; otherwise it keeps its default
        /// value and that value is sent as the new stock id.
        /// </summary>
        public Guid _newStockId;

        /// <summary>
        /// Rebuilt by each command and reset to null by InitViewData; the list instance itself is
        /// placed into the update DTO.
        /// </summary>
        private List<Guid> _packsToUpdate;

        private string _message;

        private bool _archivedPacksFound;

        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;

        /// <summary>
        /// Created fresh in PerformSaveRequest and filled in by the versioning prompt's callback
        /// before the request DTO reads it.
        /// </summary>
        private PackVersionChangeDTO _packVersionChange;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Assigned only by the search callback, so the commands enumerate it only after a
        /// non-empty search result has arrived.
        /// </summary>
        private IList<PackItemHeaderDTO> ReplacePackList { get; set; }
        /// <summary>
        /// Cast from the popup region's context and may be null; PerformSaveRequest requires its
        /// StockId to have a value.
        /// </summary>
        private PackItemFilterDTO Filter { get; set; }

        [ImportingConstructor]
        public StockReplaceAssignedToViewModel()
        {
            _replaceAllCommand = new DelegateCommand(ReplaceAll);
            _replaceActiveCommand = new DelegateCommand(ReplaceActive);

            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        public ICommand ReplaceAllCommand
        {
            get { return _replaceAllCommand; }
        }

        public ICommand ReplaceActiveCommand
        {
            get { return _replaceActiveCommand; }
        }

        public string Title
        {
            get { return "Replace Assigned To" ; }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                // Skipping equal values avoids raising change notifications that would not alter
                // the binding.
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(() => Message);
                }
            }
        }

        public bool ArchivedPacksFound
        {
            get { return _archivedPacksFound; }
            set
            {
                if (_archivedPacksFound != value)
                {
                    _archivedPacksFound = value;
                    RaisePropertyChanged(() => ArchivedPacksFound);
                }
            }
        }

        #endregion Properties

        #region ICommand

        private void ReplaceActive()
        {
            _packsToUpdate = new List<Guid>();

            // Example: with 5 items of which 2 are archived, 3 pack ids are collected.
            foreach (var i in ReplacePackList.Where(i => i.IsActive))
            {
                _packsToUpdate.Add(i.PackId);
            }

            PerformSaveRequest();
        }

        private void ReplaceAll()
        {
            _packsToUpdate = new List<Guid>();

            foreach (var i in ReplacePackList)
            {
                _packsToUpdate.Add(i.PackId);
            }

            PerformSaveRequest();
        }

        private void Save()
        {
            GoBackCommand.Execute(null);
        }

        #endregion ICommand

        private void PerformSaveRequest()
        {
            // A new DTO per save keeps answers from an earlier prompt from carrying into this
            // request.
            _packVersionChange = new PackVersionChangeDTO();

            // The request is built only inside the prompt callback, so cancelling the prompt sends
            // nothing.
            RaiseVersioningRequest(newVersionRequired =>
            {
                var stock = new ReplaceStockBulkUpdateDTO
                {
                    OldStockId = Filter.StockId.Value,
                    NewStockId = _newStockId,
                    PackIds = _packsToUpdate,
                    PackVersionChange = _packVersionChange
                };

                DataService
                    .DispatchRequest<ReplaceStockBulkUpdateRequest, ReplaceStockBulkUpdateResponse>(
                        new ReplaceStockBulkUpdateRequest { Entity = stock }, AfterSaveRequest);
            });
        }

        /// <summary>
        /// A non-null entity in the response is treated as success; otherwise the user is told
        /// nothing was updated.
        /// </summary>
        private void AfterSaveRequest(ReplaceStockBulkUpdateResponse response)
        {
            var entity = response.Entity;

            if (entity != null)
            {
                GoBack();
                // Publishes a null PackFullDTO payload to subscribers of that event type after
                // leaving the popup.
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
            }
            else
                RaiseNotificationRequest("Error", "No Items Updated, please check");
        }

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The prompt's content is a VersioningViewModel over an empty PackFullDTO; its entered
            // values are read back in the callback below.
            _confirmVersioningRequest.Raise(
                new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService, true)
                },
                confirmation =>
                {
                    // Cancelling returns before the callback runs, which abandons the whole save.
                    if (confirmation.IsCancelProcess)
                        return;

                    // Confirming copies the three change fields and requests a new version;
                    // declining still continues, with IsNewVersionRequired false.
                    if (confirmation.Confirmed)
                    {
                        var viewModel = confirmation.Content as VersioningViewModel;

                        _packVersionChange.ChangeImplementedBy = viewModel.ChangeImplementedBy;
                        _packVersionChange.ChangeReason = viewModel.ChangeReason;
                        _packVersionChange.ChangeRequestedBy = viewModel.ChangeRequestedBy;
                        _packVersionChange.IsNewVersionRequired = true;
                    }
                    else
                    {
                        _packVersionChange.IsNewVersionRequired = false;
                    }

                    callback(confirmation.Confirmed);
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read from the region context rather than the navigation parameters; InitViewData
            // skips the search if this is null.
            Filter = RegionManager.Regions["PopupRegion"].Context as PackItemFilterDTO;
            
            if (!string.IsNullOrEmpty(navigationContext.Parameters["NewStockId"]))
            {
                _newStockId = GetIdFromString(navigationContext.Parameters["NewStockId"]);
            }

            _newStockName = navigationContext.Parameters["NewStockName"];

            base.OnNavigatedToView(navigationContext, callback);
        }

        private void GetItemsToReplace()
        {
            // This mutates the filter object held as the region context, since the cast yields a
            // reference, not a copy.
            Filter.LineType = Common.Enums.PackItemLineTypeEnum.ExistingStockItem;

            DataService.DispatchRequest<SearchPackItemLookUpRequest, PackItemSearchResponse>(
                new SearchPackItemLookUpRequest { EntityFilter = Filter },
                response =>
                {
                    // With no matches the user is notified and the popup closes, so
                    // ReplacePackList is never set.
                    if (response.Entities.Count == 0)
                    {
                        RaiseNotificationRequest("Error",
                        "There are no Items linked to this Stock item at this site");

                        GoBack();
                        return;
                    }

                    ReplacePackList = response.Entities;

                    // Any archived item switches the message to show separate active and archived
                    // counts.
                    if(ReplacePackList.Any(x => !x.IsActive))
                    {
                        ArchivedPacksFound = true;
                    }
                    else
                    {
                        ArchivedPacksFound = false;
                    }

                    RaisePropertyChanged(() => ArchivedPacksFound);

                    // The description comes from the first entity. Example: 5 items with 2
                    // archived gives the found line, then "Total Active Items '3'." and "Total
                    // Archived Items '2'.", a blank line, then the replace question.
                    string message = string.Format("{0} Items containing '{1}' found.", response.Entities.Count, response.Entities[0].StockDescription);
                    message = message + Environment.NewLine;

                    if (ArchivedPacksFound)
                    {
                        message +=
                            string.Format("Total Active Items '{0}'.", response.Entities.Where(x => x.IsActive).ToList().Count);

                        message = message + Environment.NewLine;

                        message +=
                            string.Format("Total Archived Items '{0}'.", response.Entities.Where(x => !x.IsActive).ToList().Count);

                        message = message + Environment.NewLine + Environment.NewLine;
                    }

                    message +=
                        string.Format(
                            "Replace these with '{0}'?", _newStockName);

                    message = message + Environment.NewLine + Environment.NewLine;
                    message += "Note - only Items belonging to your current site will have their contents replaced";

                    Message = message;

                   RaisePropertyChanged(() => Message);
                });
        }

        /// <summary>
        /// The fields are reset directly, so no change notifications are raised here; the search
        /// callback later sets Message and ArchivedPacksFound through their properties.
        /// </summary>
        protected override void InitViewData()
        {
            _packsToUpdate = null;
            _message = string.Empty;
            _archivedPacksFound = false;

            if (Filter != null)
                GetItemsToReplace();
        }



        #region IInteractionRequestAware Members

        /// <summary>
        /// Exposed as the IInteractionRequest through which the view raises the versioning
        /// confirmation dialog.
        /// </summary>
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }
        #endregion
    }
}
