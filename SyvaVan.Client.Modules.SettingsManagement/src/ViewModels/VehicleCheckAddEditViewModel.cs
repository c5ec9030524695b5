/*
 * Backs the add/edit form for a vehicle check setting, with each editable property reading and
 * writing straight through to the Model DTO and raising change notifications. On navigation it
 * asks the server for the highest start and end orders for the check type passed as
 * "AdditionalId". When that reply arrives, MaxOrder is recomputed and, only when adding, Order
 * jumps to the next free slot. Adding builds a default model and fills in the check type from the
 * navigation context, while editing loads the setting by id. Saving sends the Model and hands the
 * server's returned copy to the caller.
 */
using FluentValidation;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IVehicleCheckAddEditViewModel)),
    RegionMemberLifetime(KeepAlive = false)]
    public class VehicleCheckAddEditViewModel : AddEditRecordViewModel<VehicleCheckSettingFullDTO>,
        IVehicleCheckAddEditViewModel
    {
        /// <summary>
        /// Null until the max-order reply arrives, and reset to null at the start of each request,
        /// so MaxOrder reads 1 in the meantime.
        /// </summary>
        VehicleCheckMaxOrderDTO _maxOrder;
        #region Properties

        /// <summary>
        /// Option lists for the form's pickers, built once in InitViewData.
        /// </summary>
        ObservableCollection<InputFieldDataTypeEnum> _dataTypeList;
        ObservableCollection<VehicleCheckPositionTypeEnum> _positionTypeList;

        public string VehicleCheckTypeName
        {
            get
            {
                return Model.VehicleCheckTypeName;
            }
            set
            {
                if (Model.VehicleCheckTypeName != value)
                {
                    Model.VehicleCheckTypeName = value;
                    RaisePropertyChanged(() => VehicleCheckTypeName);
                }
            }
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public InputFieldDataTypeEnum DataType
        {
            get
            {
                return Model.DataType;
            }
            set
            {
                if (Model.DataType != value)
                {
                    Model.DataType = value;
                    RaisePropertyChanged(() => DataType);
                }
            }
        }

        public int Order
        {
            get
            {
                return Model.Order;
            }
            set
            {
                if (Model.Order != value)
                {
                    Model.Order = value;
                    RaisePropertyChanged(() => Order);
                }
            }
        }

        public bool IsOptional
        {
            get
            {
                return Model.IsOptional;
            }
            set
            {
                if (Model.IsOptional != value)
                {
                    Model.IsOptional = value;
                    RaisePropertyChanged(() => IsOptional);
                }
            }
        }

        /// <summary>
        /// This is the next free position for the selected position type, one past the stored
        /// maximum. For example, with EndOfRouteMaxOrder 4 and PositionType End it returns 5. Any
        /// value other than Start uses the end maximum, and before the reply arrives it returns 1.
        /// </summary>
        public int MaxOrder
        {
            get
            {
                if (_maxOrder != null)
                {
                    if(PositionType == VehicleCheckPositionTypeEnum.Start)
                    {
                        return _maxOrder.StartOfRouteMaxOrder+1;
                    }
                    else
                    {
                        return _maxOrder.EndOfRouteMaxOrder + 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
        }

        public VehicleCheckPositionTypeEnum PositionType
        {
            get
            {
                return Model.PositionType;
            }
            set
            {
                if (Model.PositionType != value)
                {
                    Model.PositionType = value;
                    RaisePropertyChanged(() => PositionType);
                    RaisePropertyChanged(() => MaxOrder);
                    // Changing the position type changes MaxOrder, so Order is clamped down but
                    // never raised. For example, Order 6 moved to End with EndOfRouteMaxOrder 2
                    // gives MaxOrder 3, and Order becomes 3.
                    if(Order > MaxOrder)
                    {
                        Order = MaxOrder;
                        RaisePropertyChanged(() => Order);
                    }
                }
            }
        }

        public ObservableCollection<InputFieldDataTypeEnum> DataTypeList
        {
            get
            {
                return _dataTypeList;
            }
            set
            {
                if (_dataTypeList != value)
                {
                    _dataTypeList = value;
                    RaisePropertyChanged(() => DataTypeList);
                }
            }
        }

        public ObservableCollection<VehicleCheckPositionTypeEnum> PositionTypeList
        {
            get
            {
                return _positionTypeList;
            }
            set
            {
                if (_positionTypeList != value)
                {
                    _positionTypeList = value;
                    RaisePropertyChanged(() => PositionTypeList);
                }
            }
        }

        #endregion

        [ImportingConstructor]
        public VehicleCheckAddEditViewModel()
        {
            // Validation rules for the Model come from this validator, which is assigned once per
            // instance.
            Validator = new VehicleCheckSettingValidator();
        }

        /// <summary>
        /// The request runs asynchronously, and its callback uses IsEditing and PositionType as
        /// they are when the reply arrives.
        /// </summary>
        void GetMaximumCheckOrders(Guid vehicelCheckTypeId)
        {
            _maxOrder = null;
            DataService.DispatchRequest<GetVehicleCheckMaxOrderRequest, VehicleCheckMaxOrderResponse>(new GetVehicleCheckMaxOrderRequest { VehicleCheckTypeId = vehicelCheckTypeId },
                (response) =>
                {
                    _maxOrder = response.Entity;
                    RaisePropertyChanged(() => MaxOrder);
                    // Only a new record is moved to the end of the list, and only when some check
                    // already exists at that position (MaxOrder above 1). An edited record keeps
                    // the Order it was loaded with.
                    if(!IsEditing && MaxOrder > 1)
                    {
                        Order = MaxOrder;
                        RaisePropertyChanged(() => Order);
                    }
                });
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The null checks keep an existing list if InitViewData runs again, so only the first
            // call fills them. The data type choices are limited to Int and Check.
            if (_dataTypeList == null)
            {
                _dataTypeList = new System.Collections.ObjectModel.ObservableCollection<InputFieldDataTypeEnum>();
                _dataTypeList.Add(InputFieldDataTypeEnum.Int);
                _dataTypeList.Add(InputFieldDataTypeEnum.Check);
            }

            if (_positionTypeList == null)
            {
                _positionTypeList = new System.Collections.ObjectModel.ObservableCollection<VehicleCheckPositionTypeEnum>();
                _positionTypeList.Add(VehicleCheckPositionTypeEnum.Start);
                _positionTypeList.Add(VehicleCheckPositionTypeEnum.End);
            }

        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The max-order request is fired before the base navigation runs. Its reply is handled
            // whenever it arrives, separately from the add or edit load.
            GetMaximumCheckOrders(GetIdFromContextParameter("AdditionalId"));
            base.OnNavigatedToView(navigationContext, callback);
        }

        #region Add/Edit/Cancel

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Vehicle Check";
            // The new check belongs to the type whose id and name are passed as "AdditionalId" and
            // "AdditionalInfo", which is the same id used for the max-order request.
            Model.VehicleCheckTypeId = GetIdFromContextParameter("AdditionalId");
            Model.VehicleCheckTypeName = GetValueFromContext("AdditionalInfo");
        }

        protected override void CreateDefaultModel()
        {
            // The model starts active, at the user's default site location, and at order 1 on
            // Start. Order 1 stands until the max-order reply raises it.
            Model = new VehicleCheckSettingFullDTO() { IsActive = true, SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                Order = 1, DataType = InputFieldDataTypeEnum.Int, 
                PositionType = VehicleCheckPositionTypeEnum.Start};
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Vehicle Check";

            // The whole Model is replaced by the server copy, and callback is invoked only once
            // that copy has been assigned.
            DataService.DispatchRequest<GetVehicleCheckSettingRequest, VehicleCheckSettingResponse>(new GetVehicleCheckSettingRequest() { EntityId = id },
                (response) =>
                {
                    Model = response.Entity;

                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The required permission depends on the mode: adding needs AddVehicleChecks and
            // editing needs EditVehicleChecks.
            if (!IsEditing)
            {
                return PermissionEnum.AddVehicleChecks;
            }

            return PermissionEnum.EditVehicleChecks;
        }

        protected override void DispatchSaveRequest(Action<VehicleCheckSettingFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveVehicleCheckSettingRequest, VehicleCheckSettingResponse>(new SaveVehicleCheckSettingRequest
            {
                Entity = Model
            }, (response) =>
            {
                // onSaved receives the entity returned in the response, not the local Model that
                // was sent.
                onSaved(response.Entity);
            });
        }

        #endregion

    }
}
