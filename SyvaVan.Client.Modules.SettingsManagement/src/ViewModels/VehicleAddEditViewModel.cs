/*
 * Backs the add/edit vehicle form. Each property reads and writes the inherited Model (a
 * VehicleFullDTO) and notifies only on a real change. For adding, a default model is created and
 * the title is set. For editing, the vehicle is fetched by id and the base callback runs only once
 * Model has been replaced. InitViewData queues an async load of vehicle check types that fills
 * CheckTypeList. It then keeps the edited vehicle's check type selectable, or preselects the
 * default type for a new vehicle. Saving sends the Model, and the permission it needs depends on
 * IsEditing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Logistics;
using SyvaVan.Common.Validation.Logistics.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof (IVehicleAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class VehicleAddEditViewModel : AddEditRecordViewModel<VehicleFullDTO>, IVehicleAddEditViewModel
    {
        /// <summary>
        /// Used here only to fetch the vehicle check types during InitViewData; loading and saving
        /// vehicles go through the inherited DataService.
        /// </summary>
        private readonly ISettingsManagementDataService _settingDataService;
        
        [ImportingConstructor]
        public VehicleAddEditViewModel(ISettingsManagementDataService settingDataService,
            IVehicleRegistrationValidator vehicleRegistrationValidator)
        {
            _settingDataService = settingDataService;
            // The injected registration validator is not stored; it only exists inside this
            // VehicleValidator, which becomes the base class's Validator.
            Validator = new VehicleValidator(vehicleRegistrationValidator);
        }

        public string Registration
        {
            get { return Model.Registration; }
            set
            {
                if (Model.Registration != value)
                {
                    Model.Registration = value;
                    RaisePropertyChanged(() => Registration);
                }
            }
        }
        
        public string Make 
        {
            get { return Model.Make; }
            set
            {
                if (Model.Make != value)
                {
                    Model.Make = value;
                    RaisePropertyChanged(() => Make);
                }
            }
        }
        
        public string VehicleModel
        {
            get { return Model.VehicleModel; }
            set
            {
                if (Model.VehicleModel != value)
                {
                    Model.VehicleModel = value;
                    RaisePropertyChanged(() => VehicleModel);
                }
            }
        }
        
        public decimal MaximumWeight
        {
            get { return Model.MaximumWeight; }
            set
            {
                if (Model.MaximumWeight != value)
                {
                    Model.MaximumWeight = value;
                    RaisePropertyChanged(() => MaximumWeight);
                }
            }
        }
        
        public decimal VehicleWeight
        {
            get { return Model.VehicleWeight; }
            set
            {
                if (Model.VehicleWeight != value)
                {
                    Model.VehicleWeight = value;
                    RaisePropertyChanged(() => VehicleWeight);
                }
            }
        }
        
        public bool IsLoan
        {
            get { return Model.IsLoan; }
            set
            {
                if (Model.IsLoan != value)
                {
                    Model.IsLoan = value;
                    RaisePropertyChanged(() => IsLoan);
                }
            }
        }
        
        public bool HasTachograph
        {
            get { return Model.HasTachograph; }
            set
            {
                if (Model.HasTachograph != value)
                {
                    Model.HasTachograph = value;
                    RaisePropertyChanged(() => HasTachograph);
                }
            }
        }
        
        public Guid CheckTypeId
        {
            get { return Model.CheckTypeId; }
            set
            {
                if (Model.CheckTypeId != value)
                {
                    Model.CheckTypeId = value;
                    RaisePropertyChanged(() => CheckTypeId);
                }
            }
        }

        /// <summary>
        /// Stays null until the async init action delivers the check types, so a bound selector has
        /// no items before then.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _checkTypeList;
        public ObservableCollection<LookupHeaderDTO> CheckTypeList
        {
            get
            {
                return _checkTypeList;
            }
            set
            {
                if (_checkTypeList != value)
                {
                    _checkTypeList = value;
                    RaisePropertyChanged(() => CheckTypeList);
                }
            }
        }
        
        protected override void InitViewData()
        {
            base.InitViewData();

            // The first delegate fetches the list; the lambda runs with its result and is the only
            // place CheckTypeList is filled.
            AddAsyncInitAction(_settingDataService.GetVehicleCheckTypes,
                (list) =>
                {
                    CheckTypeList = new ObservableCollection<LookupHeaderDTO>(list);
                    // When editing, the vehicle's saved CheckTypeId may not be among the returned
                    // types. AddDtoIfNotInList is given that id, and its callback re-raises
                    // CheckTypeId so a binding reads the selection again against the changed list.
                    if (IsEditing)
                        CheckTypeList.AddDtoIfNotInList(Model.CheckTypeId, () =>
                        {
                            RaisePropertyChanged(() => CheckTypeId);
                        });
                    else
                    {
                        // For a new vehicle, the first type flagged IsDefault is chosen. If none
                        // is flagged, CheckTypeId keeps whatever CreateDefaultModel left in it.
                        var defaultCheckType = list.FirstOrDefault(lu => lu.IsDefault);

                        if (defaultCheckType != null)
                            CheckTypeId = defaultCheckType.Id;
                    }
                });
        }

        #region Custom member implementation from Base Class
        /// <summary>
        /// An existing vehicle needs EditVehicle and a new one needs AddVehicle, matching the
        /// permissions VehicleManagementViewModel checks before opening this view.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return IsEditing
                ? PermissionEnum.EditVehicle
                : PermissionEnum.AddVehicle;
        }

        /// <summary>
        /// The request carries the live Model, but onSaved receives r.Entity, the entity returned
        /// in the response, not the Model instance.
        /// </summary>
        protected override void DispatchSaveRequest(Action<VehicleFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveVehicleRequest, VehicleResponse>(new SaveVehicleRequest { Entity = Model },
                r => { onSaved(r.Entity); });
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Vehicle";
        }

        /// <summary>
        /// New vehicles start active with status InUse. Every other field, including CheckTypeId,
        /// keeps its default until the check-type load may set it.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new VehicleFullDTO
            {
                IsActive = true,
                Status = TrackedEntityStatusEnum.InUse
        };
        }

        /// <summary>
        /// The title is set before the request, so it is in place while the vehicle loads.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Vehicle";

            // Model is assigned before callback() so the base class continues with the loaded
            // vehicle, not the old Model.
            DataService.DispatchRequest<GetVehicleRequest, VehicleResponse>(new GetVehicleRequest { EntityId = id },
                response => { Model = response.Entity; callback(); });
        }
        #endregion
    }
}
