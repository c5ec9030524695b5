/*
 * Records the return of a trolley from repair or service. It loads the record by id, shows its
 * details read-only, lets the operator enter a return comment and saves through a return request.
 * During InitViewData the Action text is read from one of two string settings, chosen by the
 * record's Type. Only ReturnComment is editable; every other property is a getter over Model.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Despatch;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IDespatchTrolleyRepairServiceReturnViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchTrolleyRepairServiceReturnViewModel : AddEditRecordViewModel<DespatchTrolleyReturnFromRepairServiceDTO>, IDespatchTrolleyRepairServiceReturnViewModel
    {
        private string _action;

        public string Title 
        { 
            get { return "Return Item"; } 
        }
        
        public string Description
        {
            get { return Model.Description; }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        public string Action
        {
            get { return _action; }
        }

        public string SentLocation
        {
            get
            {
                return Model.SentLocation;
            }
        }

        public string Reason
        {
            get { return Model.Reason; }
        }

        public string ReturnComment
        {
            get { return Model.ReturnComment; }
            set
            {
                // Raises a notification only when the comment actually changes.
                if (Model.ReturnComment != value)
                {
                    Model.ReturnComment = value;
                    RaisePropertyChanged(() => ReturnComment);
                }
            }
        }

        /// <summary>
        /// Needs no imports; the constructor only assigns the return validator.
        /// </summary>
        [ImportingConstructor]
        public DespatchTrolleyRepairServiceReturnViewModel()
        {
            Validator = new TrolleyRepairServiceReturnValidator();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Adding is not supported; this view only edits an existing record by id.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetTrolleyForRepairServiceReturnRequest, TrolleyRepairServiceReturnResponse>(new GetTrolleyForRepairServiceReturnRequest
            {
                EntityId = id
            }, response =>
            {
                // Model is replaced with the loaded record before callback is invoked.
                Model = response.Entity;
                callback();
            });
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchTrolleyReturnFromRepairServiceDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The Action text depends on Type. Repair reads the RepairServiceActionRepaired
            // setting, Service reads RepairServiceActionServiceReturn, and any other Type leaves
            // _action as it was. SettingService is cast to ISettingsReader to reach
            // GetStringSetting.
            switch (Model.Type)
            {
                case RepairServiceTypeEnum.Repair:
                    _action = ((ISettingsReader)SettingService).GetStringSetting(SettingEnum.RepairServiceActionRepaired);
                    break;
                case RepairServiceTypeEnum.Service:
                    _action = ((ISettingsReader)SettingService).GetStringSetting(SettingEnum.RepairServiceActionServiceReturn);
                    break;
            }

            // Action has no setter, so the change is announced here for the view to read it again.
            RaisePropertyChanged(() => Action);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.TrolleyReturnRepair;
        }

        protected override void DispatchSaveRequest(Action<DespatchTrolleyReturnFromRepairServiceDTO> onSaved)
        {
            DataService.DispatchRequest<TrolleyRepairServiceReturnRequest, TrolleyRepairServiceReturnResponse>(new TrolleyRepairServiceReturnRequest
            {
                Entity = Model
            }, response =>
            {
                // onSaved receives the entity from the response rather than the local Model.
                onSaved(response.Entity);
            });
        }

        protected override void OnSaved(DespatchTrolleyReturnFromRepairServiceDTO entity)
        {
            base.OnSaved(entity);
        }
    }
}
