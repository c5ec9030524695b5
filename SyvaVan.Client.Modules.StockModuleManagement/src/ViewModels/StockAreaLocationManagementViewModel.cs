/*
 * Drives the stock area location search results screen. It searches with the current Filter and
 * offers commands to filter, add and edit, plus create-from actions that prefill a new location
 * from a transfer point or a theatre. Each command action rechecks its own permission rule and
 * throws InvalidOperationException if run while that rule fails. The create-from flows chain
 * several steps: a lookup list, a quick-list prompt, a fetch of the chosen entity, a new location
 * DTO with fixed defaults, and finally the add/edit popup with a FromFunction marker. Activation
 * and deactivation reuse base-class handling, and a failed deactivation is shown as a
 * notification.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive = false, Prism removes this view from its region when it is deactivated, so a
    /// later navigation gets a fresh instance.
    /// </summary>
    [Export(typeof(IStockAreaLocationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockAreaLocationManagementViewModel : SearchResultsViewModel<StockAreaLocationFilterDTO,
                                                                               StockAreaLocationHeaderDTO>,
                                                        IStockAreaLocationManagementViewModel
    {
        private readonly ILookupsDataService _lookupDataService;

        /// <summary>
        /// The fields are kept as DelegateCommand so RaiseCanExecuteChanged is available. In this
        /// class, only _editCommand is refreshed that way.
        /// </summary>
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _createFromTransferPointCommand;
        private DelegateCommand _createFromTheatreCommand;

        [ImportingConstructor]
        public StockAreaLocationManagementViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            // No can-execute delegate is given, so Prism treats the filter command as always
            // enabled.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _createFromTransferPointCommand = new DelegateCommand(CreateFromTransferPoint, CanCreateFromTransferPoint);
            _createFromTheatreCommand = new DelegateCommand(CreateFromTheatre, CanCreateFromTheatre);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand CreateFromTransferPointCommand
        {
            get { return _createFromTransferPointCommand; }
        }

        public ICommand CreateFromTheatreCommand
        {
            get { return _createFromTheatreCommand; }
        }

        public override string Title
        {
            get { return "Stock Area Location Management"; }
        }

        private void FilterItem()
        {
            // The current Filter object itself is handed to the filter popup as navigation data.
            NavigateToView("PopupRegion", "StockAreaLocationFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CanCreateStockArea);
        }

        private void AddItem()
        {
            // This guard repeats the can-execute rule, so a call that bypasses the command binding
            // still fails without the permission.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // Unlike EditItem, no id query and no payload are passed.
            NavigateToView("PopupRegion", "StockAreaLocationAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            // Editing needs a selected, active row and the modify permission, so inactive rows
            // cannot be edited until they are activated again.
            return (SelectedResult != null && SelectedResult.IsActive) &&
                   AuthorizationService.HasPermission(PermissionEnum.CanModifyStockArea);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            var uriQuery = new UriQuery();
            // The selected row's Guid is sent as its string form under the key "id".
            uriQuery.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "StockAreaLocationAddEditView", uriQuery, null);
        }

        private bool CanCreateFromTransferPoint()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CanCreateFromTransferPointOrTheatre);
        }

        private void CreateFromTransferPoint()
        {
            if(!CanCreateFromTransferPoint())
            {
                throw new InvalidOperationException();
            }

            // The first step loads all transfer points and shows them, sorted by description, in a
            // quick-list prompt.
            _lookupDataService.GetAllTransferPoints(list =>
            {
                RaiseQuickListRequest("Select Transfer Point", new QuickListDTO
                {
                    UserPrompt = "Select Transfer Point",
                    ValueList = list.OrderBy(x => x.Description)
                }, (confirmed, response) =>
                {
                    // Cancelling the prompt ends the flow without any request. Confirming fetches
                    // the chosen transfer point by its id.
                    if (confirmed) GetTransferPoint(response.SelectedValue);
                });
            }, false);
        }

        private void GetTransferPoint(Guid id)
        {
            // The fetched transfer point's entity is handed to CreateModelFromTransferPoint inside
            // the response callback.
            DataService.DispatchRequest<GetTransferPointRequest, TransferPointResponse>(new GetTransferPointRequest
            {
                EntityId = id
            },
            response =>
            {
                CreateModelFromTransferPoint(response.Entity);
            });
        }


        private void CreateModelFromTransferPoint(TransferPointFullDTO tp)
        {
            // Fixed defaults: level labels Room, Rack and Shelf, active, zero issue-note copies
            // and zero charges. The VAT flag is copied from the transfer point, and the site is
            // the user's default.
            var ac = new StockAreaLocationFullDTO
                            {
                                LocationName = tp.Location,
                                Level1Label = "Room",
                                Level2Label = "Rack",
                                Level3Label = "Shelf",
                                IsActive = true,
                                IssueNoteCopies = 0,
                                DeliveryCharge = 0.0m,
                                ExtraCharge = 0.0m,
                                CostModifier = 0.0m,
                                AddVAT = tp.AddVat,
                                SiteLocationId = AuthorizationService.DefaultSiteLocationId
                            };

            // Each non-null charge on the transfer point replaces its zero default by parsing its
            // string form. For example, a value of 12.5 becomes "12.5" and then 12.5m. A null
            // leaves 0.0m.
            if (tp.DeliveryCharge != null)
            {
                ac.DeliveryCharge = decimal.Parse(tp.DeliveryCharge.ToString());
            }
            if (tp.ExtraCharge != null)
            {
                ac.ExtraCharge = decimal.Parse(tp.ExtraCharge.ToString());
            }
            if (tp.CostMod != null)
            {
                ac.CostModifier = decimal.Parse(tp.CostMod.ToString());
            }
            var uriQuery = new UriQuery();
            // FromFunction=TransferPoint tells the add/edit view which source the prefilled data
            // came from.
            uriQuery.Add("FromFunction", "TransferPoint");
            NavigateToView("PopupRegion", "StockAreaLocationAddEditView", uriQuery, ac);

        }

        private bool CanCreateFromTheatre()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CanCreateFromTransferPointOrTheatre);
        }

        private void CreateFromTheatre()
        {
            if(!CanCreateFromTheatre())
            {
                throw new InvalidOperationException();
            }

            _lookupDataService.GetAllTheatres(list =>
            {
                RaiseQuickListRequest("Select Theatre", new QuickListDTO
                {
                    UserPrompt = "Select Theatre",
                    ValueList = list.OrderBy(x => x.Description)
                }, (confirmed, response) =>
                {
                    if (confirmed) GetTheatre(response.SelectedValue);
                });
            }, false);
        }

        private void GetTheatre(Guid id)
        {
            DataService.DispatchRequest<GetTheatreRequest, TheatreResponse>(new GetTheatreRequest
            {
                EntityId = id
            },
            response =>
            {
                CreateModelFromTheatre(response.Entity);
            });
        }


        /// <summary>
        /// Only the theatre's name carries over. AddVAT is always false here, and every charge
        /// stays at zero.
        /// </summary>
        private void CreateModelFromTheatre(TheatreFullDTO theatre)
        {
            var ac = new StockAreaLocationFullDTO
            {
                LocationName = theatre.Name,
                Level1Label = "Room",
                Level2Label = "Rack",
                Level3Label = "Shelf",
                IsActive = true,
                IssueNoteCopies = 0,
                DeliveryCharge = 0.0m,
                ExtraCharge = 0.0m,
                CostModifier = 0.0m,
                AddVAT = false,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

            var uriQuery = new UriQuery();
            // The marker is "Theatre" instead of "TransferPoint". Otherwise the navigation matches
            // the transfer-point flow.
            uriQuery.Add("FromFunction", "Theatre");
            NavigateToView("PopupRegion", "StockAreaLocationAddEditView", uriQuery, ac);
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Edit availability depends on SelectedResult, so it is re-evaluated on every
            // selection change. Add and the create-from commands depend only on permissions.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void CreateDefaultFilter(Action<StockAreaLocationFilterDTO> callback)
        {
            // Applies the same default-site wrapping as the filter view model, so searches start
            // scoped to the user's default site.
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockAreaLocationHeaderDTO>> callback)
        {
            // The whole Filter object is sent as the search criteria, and the response goes
            // directly to the base class's callback.
            DataService.DispatchRequest<SearchStockAreaLocationRequest, StockAreaLocationSearchResponse>(
                new SearchStockAreaLocationRequest
                {
                    EntityFilter = Filter
                },
                callback);
        }

        protected override bool CanDeactivate()
        {
            // Deactivate needs an active row and the delete permission, while activate needs an
            // inactive row and the create permission. At most one of them can apply to a given
            // selected row.
            return (SelectedResult != null && SelectedResult.IsActive) &&
                    AuthorizationService.HasPermission(PermissionEnum.CanDeleteStockArea);
        }

        protected override bool CanActivate()
        {
            return (SelectedResult != null && !SelectedResult.IsActive) &&
                    AuthorizationService.HasPermission(PermissionEnum.CanCreateStockArea);
        }


        protected override void DispatchDeactivateRequest()
        {
            // The result goes to the OnDispatchedDeactivateRequest override below rather than to a
            // callback passed in.
            DataService.DispatchRequest<RemoveStockAreaLocationRequest, EmptyResponse>(
                new RemoveStockAreaLocationRequest
                {
                    EntityId = SelectedResult.Id
                },
                OnDispatchedDeactivateRequest);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The activation response is forwarded unchanged to the callback supplied by the base
            // class.
            DataService.DispatchRequest<RecoverStockAreaLocationRequest, EmptyResponse>(
                new RecoverStockAreaLocationRequest
                {
                    EntityId = SelectedResult.Id
                },
                response => callback(response));
        }

        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            // Only a successful response reaches the base handling. A failure instead shows its
            // FailureReason under the title "Remove Failed".
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
            else
            {
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }
    }
}
