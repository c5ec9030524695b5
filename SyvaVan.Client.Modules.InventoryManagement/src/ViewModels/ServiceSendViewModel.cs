/*
 * Runs the form for sending a pack to a repair service on top of the AddEditRecordViewModel
 * lifecycle. Navigation reads an IsEditing parameter that sets the title and decides whether a
 * location is chosen by default. Editing loads the pack's send record from the server and stamps
 * it as a Send. Init loads the repair service locations asynchronously, sorted by description.
 * Saving, which requires ManageOperationalData and is checked by RepairServiceValidator,
 * dispatches a send request. Under the Operations module a refresh event is then published.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// The bindable surface of the send-to-service form, exported so the view can import it by
    /// contract.
    /// </summary>
    public interface IServiceSendViewModel
    {
        string Action { get; }
        string DisplayName { get; set; }
        string Description { get; }
        string Title { get; }

        ObservableCollection<ForeignKeyItem> RepairServiceLocationList { get; set; }

        Guid RepairServiceLocationId { get; set; }

        string Reason { get; set; }
        decimal Cost { get; set; }
    }

    [Export(typeof(IServiceSendViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ServiceSendViewModel : AddEditRecordViewModel<PackSendToRepairServiceDTO>, IServiceSendViewModel
    {
        private readonly ILookupsDataService _dataService;

        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;

        private string _action;
        /// <summary>
        /// Set from the IsEditing navigation parameter; it drives Title and stops the default
        /// location from overwriting a loaded one.
        /// </summary>
        private bool _isEditing;

        [ImportingConstructor]
        public ServiceSendViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            Validator = new RepairServiceValidator();
        }

        public string Title
        {
            get
            {
                if (_isEditing)
                {
                    return "Sent to Service";
                }

                return "Send to Service";
            }
        }

        public string Action
        {
            get { return _action; }
        }

        /// <summary>
        /// The getter returns the logged-in operator's name; the setter discards its value and only
        /// raises a change notification.
        /// </summary>
        public string DisplayName
        {
            get { return AuthorizationService.OperatorFullName; }
            set
            {
                RaisePropertyChanged(() => DisplayName);
            }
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
        /// These properties forward to Model, so a Model must exist before binding:
        /// CreateDefaultModel supplies one for a new record, and the server response supplies one
        /// when editing.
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
            // A missing, empty or unparsable value leaves isEditing false, since TryParse writes
            // false on failure; "True" gives true.
            string isEditingStr = navigationContext.Parameters["IsEditing"];
            bool isEditing = false;
            if (!String.IsNullOrEmpty(isEditingStr))
            {
                Boolean.TryParse(isEditingStr, out isEditing);
            }

            _isEditing = isEditing;

            // Title depends on _isEditing, which bindings cannot observe, so its change is
            // announced here.
            RaisePropertyChanged(() => Title);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Error reporting is switched off while the record loads, then back on once Model is
            // replaced.
            IsErrorReportingDisabled = true;

            DataService.DispatchRequest<GetPackForRepairServiceSendRequest, RepairServiceSendResponse>(new GetPackForRepairServiceSendRequest
            {
                EntityId = id,
            },
            (response) =>
            {
                Model = response.Entity;
                // The loaded record is stamped as a Send whatever type the server returned.
                Model.Type = RepairServiceTypeEnum.Send;
                IsErrorReportingDisabled = false;
                callback();
            });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The location list loads after base init, and OnRepairServiceLocationListLoaded
            // handles the result.
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), OnRepairServiceLocationListLoaded);
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackSendToRepairServiceDTO();
        }

        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ManageOperationalData;
        }

        protected override void DispatchSaveRequest(Action<PackSendToRepairServiceDTO> onSaved)
        {
            DataService.DispatchRequest<RepairServiceSendRequest, RepairServiceSendResponse>(new RepairServiceSendRequest
            {
                Entity = Model
            },
            response =>
            {
                onSaved(response.Entity);
            });
        }

        /// <summary>
        /// The null PackFullDTO refresh event is published only when the active module is
        /// Operations; the base save handling runs in every case.
        /// </summary>
        protected override void OnSaved(PackSendToRepairServiceDTO entity)
        {
            switch (AuthorizationService.ActiveModule)
            {
                case ModuleEnum.Operations:
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                    break;
            }
            base.OnSaved(entity);
        }

        /// <summary>
        /// Sorted by Description. For a new record the first location is preselected; when editing,
        /// the loaded location is kept. An empty list leaves the Id unchanged.
        /// </summary>
        private void OnRepairServiceLocationListLoaded(IList<ForeignKeyItem> items)
        {
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            if (!_isEditing)
            {
                var firstItem = RepairServiceLocationList.FirstOrDefault();
                if (firstItem != null)
                {
                    RepairServiceLocationId = firstItem.Id;
                }
            }
        }
    }
}
