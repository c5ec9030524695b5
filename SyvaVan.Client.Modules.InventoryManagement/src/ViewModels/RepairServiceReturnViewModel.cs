/*
 * Records the return of a pack from a repair service, and works only in edit mode. Navigation for
 * editing loads the pack by id, replaces Model, then runs the navigation callback. InitViewData
 * then picks the Action text from a setting chosen by Model.Type. Only ReturnComment and Cost
 * write back to Model; the other properties just read it. Saving sends the whole Model and hands
 * the entity returned by the server to OnSaved.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// KeepAlive set to false lets Prism drop this view model from its region once it is
    /// deactivated, so each navigation gets a fresh instance.
    /// </summary>
    [Export(typeof(IRepairServiceReturnViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class RepairServiceReturnViewModel : AddEditRecordViewModel<PackReturnFromRepairServiceDTO>, IRepairServiceReturnViewModel
    {
        /// <summary>
        /// Set only in InitViewData; if Model.Type is neither Returned nor Passout it keeps its
        /// previous value, which is null on a fresh instance.
        /// </summary>
        String _action;

        [ImportingConstructor]
        public RepairServiceReturnViewModel()
        {
            Validator = new RepairServiceReturnValidator();
        }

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
            get { return Model.SentLocation; }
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
                // Writes and notifies only on a real change, so setting the same comment again
                // raises no PropertyChanged.
                if (Model.ReturnComment != value)
                {
                    Model.ReturnComment = value;
                    RaisePropertyChanged(() => ReturnComment);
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

        protected override void OnNavigateToViewForAdding()
        {
            // There is no add mode, so any navigation for adding fails at once.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetPackForRepairServiceReturnRequest, RepairServiceReturnResponse>(
                new GetPackForRepairServiceReturnRequest { EntityId = id },
                response =>
                {
                    // Model is replaced before the callback runs, so whatever the callback
                    // triggers sees the loaded pack.
                    Model = response.Entity;
                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackReturnFromRepairServiceDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // For example, a Passout record shows the RepairServicePassedOutAction setting as its
            // Action.
            switch (Model.Type)
            {
                case RepairServiceTypeEnum.Returned:
                    _action = SettingService.GetStringSetting(SettingEnum.RepairServiceReturnedAction);
                    break;
                case RepairServiceTypeEnum.Passout:
                    _action = SettingService.GetStringSetting(SettingEnum.RepairServicePassedOutAction);
                    break;
            }

            // Action is backed by a field rather than Model, so it needs its own notification
            // after the switch.
            RaisePropertyChanged(() => Action);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving this return needs the add permission, even though the view only opens for
            // editing.
            return PermissionEnum.RepairServiceMgt_Add;
        }

        protected override void DispatchSaveRequest(Action<PackReturnFromRepairServiceDTO> onSaved)
        {
            DataService.DispatchRequest<RepairServiceReturnRequest, RepairServiceReturnResponse>(
                new RepairServiceReturnRequest { Entity = Model },
                response =>
                {
                    onSaved(response.Entity);
                });
        }

        protected override void OnSaved(PackReturnFromRepairServiceDTO entity)
        {
            // In the SSU module a null PackFullDTO is published before the base save handling
            // runs.
            if (AuthorizationService.ActiveModule == ModuleEnum.SSU)
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);

            base.OnSaved(entity);
        }
    }
}
