/*
 * Handles sending one existing trolley record to repair. It loads the record by id, marks it as a
 * repair, lets the operator pick a repair service location and enter a reason, and saves it
 * through a send request. The base AddEditRecordViewModel drives the sequence: this class supplies
 * the load in OnNavigateToViewForEditing, the location lookup in InitViewData and the save in
 * DispatchSaveRequest. The editable properties read and write straight through to Model, so the
 * save sends whatever Model the load response installed, plus the operator's edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported for composition under its interface; RegionMemberLifetime with KeepAlive = false
    /// lets the region drop the instance once it is navigated away from.
    /// </summary>
    [Export(typeof(IDespatchTrolleyRepairSendViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchTrolleyRepairSendViewModel : AddEditRecordViewModel<DespatchTrolleySendToRepairServiceDTO>, IDespatchTrolleyRepairSendViewModel
    {
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        public string Title 
        { 
            get { return "Send to Repair"; } 
        }

        private string _action;
        public string Action
        {
            get { return _action; }
        }

        public string DisplayName
        {
            get { return AuthorizationService.OperatorFullName; }
            set { RaisePropertyChanged(()=>DisplayName); }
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

        public Guid RepairServiceLocationId
        {
            get { return Model.RepairServiceLocationId; }
            set
            {
                // Writes straight into Model and raises a change only when the Guid differs, so
                // assigning the same location again sends no notification.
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



        [ImportingConstructor]
        public DespatchTrolleyRepairSendViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            Validator = new TrolleyRepairServiceValidator();
        }
        
        protected override void OnNavigateToViewForAdding()
        {
            // Adding is not supported: this view opens only on an existing record id, so a
            // navigation to add throws.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Error reporting is switched off before the request and switched back on only inside
            // the response handler, after Model has been replaced and its Type set.
            IsErrorReportingDisabled = true;

            DataService.DispatchRequest<GetTrolleyForRepairServiceSendRequest, TrolleyRepairServiceSendResponse>(new GetTrolleyForRepairServiceSendRequest
            {
                EntityId = id
            }, response =>
            {
                Model = response.Entity;
                // The loaded record's Type is overwritten with Repair, so the save request carries
                // the repair kind whatever the server returned.
                Model.Type = RepairServiceTypeEnum.Repair;
                IsErrorReportingDisabled = false;
                callback();
            });
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchTrolleySendToRepairServiceDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Queues the location lookup as an asynchronous init step whose result goes to
            // OnLookupsLoaded.
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), OnLookupsLoaded);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.TrolleySendRepair;
        }

        protected override void DispatchSaveRequest(Action<DespatchTrolleySendToRepairServiceDTO> onSaved)
        {
            DataService.DispatchRequest<TrolleyRepairServiceSendRequest, TrolleyRepairServiceSendResponse>(new TrolleyRepairServiceSendRequest
            {
                Entity = Model
            }, response =>
            {
                // onSaved receives the entity returned in the response, not the local Model.
                onSaved(response.Entity);
            });
        }

        protected override void OnSaved(DespatchTrolleySendToRepairServiceDTO entity)
        {
            base.OnSaved(entity);
        }

        private void OnLookupsLoaded(IList<ForeignKeyItem> items)
        {
            // Locations are sorted by Description and the first one is preselected. For example,
            // items Workshop and Depot give the list [Depot, Workshop], and
            // RepairServiceLocationId becomes Depot's Id. An empty list leaves the existing Id
            // unchanged.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            ForeignKeyItem firstItem = RepairServiceLocationList.FirstOrDefault();

            if (firstItem != null)
            {
                RepairServiceLocationId = firstItem.Id;
            }
        }
    }
}
