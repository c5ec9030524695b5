/*
 * Handles sending one existing trolley record to service. It loads the record by id, sets its Type
 * to Service, lets the operator choose a repair service location from a sorted lookup and enter a
 * reason, and saves through a send request. The base AddEditRecordViewModel calls the overrides
 * here for loading, lookup initialisation and saving. Location and reason are written straight
 * into Model, so the save sends the Model installed by the load response together with those
 * edits.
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
    /// Exported under its interface for composition; KeepAlive = false lets the region discard the
    /// instance after navigating away.
    /// </summary>
    [Export(typeof(IDespatchTrolleyServiceSendViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchTrolleyServiceSendViewModel : AddEditRecordViewModel<DespatchTrolleySendToRepairServiceDTO>, IDespatchTrolleyServiceSendViewModel
    {
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        public string Title 
        { 
            get { return "Send to Service"; } 
        }

        private string _action;
        public string Action
        {
            get { return _action; }
        }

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
        /// Reads and writes Model.RepairServiceLocationId directly; a change notification is raised
        /// only when the Guid differs.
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

        


        [ImportingConstructor]
        public DespatchTrolleyServiceSendViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            Validator = new TrolleyRepairServiceValidator();

        }

        protected override void OnNavigateToViewForAdding()
        {
            // Adding is not supported; navigating to add throws.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Error reporting stays off from dispatching the request until the response handler
            // has replaced Model and set its Type.
            IsErrorReportingDisabled = true;

            DataService.DispatchRequest<GetTrolleyForRepairServiceSendRequest, TrolleyRepairServiceSendResponse>(new GetTrolleyForRepairServiceSendRequest
            {
                EntityId = id
            }, response =>
            {
                Model = response.Entity;
                // Type is forced to Service on the loaded record, so the save request carries the
                // service kind whatever the server sent.
                Model.Type = RepairServiceTypeEnum.Service;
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
            // Queues the location lookup as an asynchronous init step handled by OnLookupsLoaded.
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
                // The entity from the response, not the local Model, is handed to onSaved.
                onSaved(response.Entity);
            });
        }

        protected override void OnSaved(DespatchTrolleySendToRepairServiceDTO entity)
        {
            base.OnSaved(entity);
        }

        private void OnLookupsLoaded(IList<ForeignKeyItem> items)
        {
            // Sorts the locations by Description and preselects the first one. For example, items
            // Workshop and Depot become [Depot, Workshop], and RepairServiceLocationId is set to
            // Depot's Id. With no items, the current Id is kept.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            ForeignKeyItem firstItem = RepairServiceLocationList.FirstOrDefault();

            if (firstItem != null)
            {
                RepairServiceLocationId = firstItem.Id;
            }
        }
    }
}
