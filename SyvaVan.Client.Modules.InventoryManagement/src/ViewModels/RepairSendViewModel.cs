/*
 * Backs the form that records a pack being sent to a repair service. Navigation reads an
 * "IsEditing" parameter, which sets the title and controls whether a repair location is picked by
 * default. For editing, the pack is fetched from the data service and its type is forced to
 * repair-and-send-back. Startup loads the repair service locations from a separate lookups
 * service, sorted by description. Saving sends the model in a RepairServiceSendRequest and passes
 * the returned entity to the save pipeline. In the Operating Theatres module it also publishes a
 * null pack selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IRepairSendViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class RepairSendViewModel : AddEditRecordViewModel<PackSendToRepairServiceDTO>, IRepairSendViewModel
    {
        #region Members and Constructor
        /// <summary>
        /// This is a lookups service, separate from the inherited DataService. It is used only to
        /// fetch the repair service locations.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;

        private string _action;

        [ImportingConstructor]
        public RepairSendViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
            this.Validator = new RepairServiceValidator();
        }

        /// <summary>
        /// This field is set on each navigation. It picks the title, and it stops
        /// LoadRepairServiceLocationList from overwriting the location of a pack being edited.
        /// </summary>
        private bool _isEditing;

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                if (_isEditing)
                {
                    return "Sent to Repair";
                }
                return "Send to Repair";
            }
        }

        public string Action
        {
            get { return _action; }
        }

        /// <summary>
        /// The getter always returns the signed-in operator's full name. The setter ignores its
        /// value and only raises a change, so bindings read the name again.
        /// </summary>
        public string DisplayName
        {
            get { return AuthorizationService.OperatorFullName; }
            set { RaisePropertyChanged(() => DisplayName); }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        public ObservableCollection<ForeignKeyItem> RepairServiceLocationList
        {
            get { return _repairServiceLocationList; }
            set
            {
                if (_repairServiceLocationList != value)
                {
                    _repairServiceLocationList = value;
                    RaisePropertyChanged(() => RepairServiceLocationList);
                }
            }
        }

        /// <summary>
        /// This and the properties below write straight into Model. They raise a change only when
        /// the value actually differs.
        /// </summary>
        public Guid RepairServiceLocationId
        {
            get { return Model.RepairServiceLocationId; }
            set
            {
                if (Model.RepairServiceLocationId != value)
                {
                    Model.RepairServiceLocationId = value;
                    RaisePropertyChanged(() => RepairServiceLocationId);
                }
            }
        }

        public string Reason
        {
            get { return Model.Reason; }
            set
            {
                if (Model.Reason != value)
                {
                    Model.Reason = value;
                    RaisePropertyChanged(() => Reason);
                }
            }
        }

        public decimal Cost
        {
            get { return Model.Cost; }
            set
            {
                if (Model.Cost != value)
                {
                    Model.Cost = value;
                    RaisePropertyChanged(() => Cost);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The parameter arrives as a string. A missing or empty value leaves editing false.
            var isEditing = navigationContext.Parameters["IsEditing"];

            var editing = false;

            if (!string.IsNullOrEmpty(isEditing))
            {
                // TryParse accepts "True" or "false" in any case. Any other text, such as "yes",
                // fails and leaves editing false.
                bool.TryParse(isEditing, out editing);
            }

            // This field is set and Title refreshed before the base call, so anything the base
            // navigation triggers sees the current editing state.
            _isEditing = editing;
            RaisePropertyChanged(() => Title);

            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion

        #region Event Handlers

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Error reporting is off from the request until the response has replaced Model. It is
            // turned back on before the callback runs.
            this.IsErrorReportingDisabled = true;

            this.DataService.DispatchRequest<GetPackForRepairServiceSendRequest, RepairServiceSendResponse>(new GetPackForRepairServiceSendRequest
            {
                EntityId = id
            },
            response =>
            {
                this.Model = response.Entity;
                // The type is set on the client whatever the server returned for it.
                this.Model.Type = RepairServiceTypeEnum.RepairAndSendBack;
                this.IsErrorReportingDisabled = false;
                callback();
            });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The location list is fetched asynchronously through the init-action mechanism, and
            // LoadRepairServiceLocationList receives the results.
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), LoadRepairServiceLocationList);
        }

        /// <summary>
        /// Creates a new <see cref="Model"/>
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PackSendToRepairServiceDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving requires permission to update a pack's status to repair.
            return PermissionEnum.UpdatePackStatusToRepair;
        }

        protected override void DispatchSaveRequest(Action<PackSendToRepairServiceDTO> onSaved)
        {
            this.DataService.DispatchRequest<RepairServiceSendRequest, RepairServiceSendResponse>(new RepairServiceSendRequest
            {
                Entity = Model
            },
            response =>
            {
                // The entity returned by the server, not the local Model, is passed on to the save
                // pipeline.
                onSaved(response.Entity);
            });
        }

        protected override void OnSaved(PackSendToRepairServiceDTO entity)
        {
            // The null selection is published only in the Operating Theatres module. It happens
            // before the base OnSaved runs.
            if (this.AuthorizationService.ActiveModule == ModuleEnum.OperatingTheatres)
            {
                this.EventAggregator.GetEvent<SelectEvent<PackFullDTO>>().Publish(null);
            }
            base.OnSaved(entity);
        }

        #endregion

        private void LoadRepairServiceLocationList(IList<ForeignKeyItem> items)
        {
            // The list is replaced as a whole, sorted alphabetically by description, so the setter
            // raises one change notification.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            // When editing, the location already loaded on the model is kept.
            if (!_isEditing)
            {
                var firstItem = RepairServiceLocationList.FirstOrDefault();

                // An empty list leaves RepairServiceLocationId unchanged.
                if (firstItem != null)
                {
                    RepairServiceLocationId = firstItem.Id;
                }
            }
        }
    }
}
