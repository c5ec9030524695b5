/*
 * Backs an editor for a workstation's device defaults. It wraps a WorkstationDeviceDefaultsDTO,
 * exposes its login, hospital, transfer point and phone number for binding, and fills three lookup
 * lists from ILookupsDataService when it is constructed. Each setter writes straight into the DTO
 * and then notifies IsFieldsValid, which reruns the validator over the whole DTO on every read.
 * Validate returns the same result and, when validation fails, asks bindings to refresh every
 * property.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects;
using System.Collections.ObjectModel;
using SyvaVan.Common.Validation.Core;
using Microsoft.Practices.Prism.ViewModel;
using FluentValidation.Results;
using FluentValidation;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Model and Validator are inherited from EditableViewModel, and IsFieldsValid and Validate
    /// both depend on the constructor having set them.
    /// </summary>
    public sealed class DeviceDefaultsViewModel : EditableViewModel<WorkstationDeviceDefaultsDTO>, IDeviceDefaultsViewModel
    {
        /// <summary>
        /// Source of the three lookup lists. Only GetAuthenticationData calls it.
        /// </summary>
        private readonly ILookupsDataService _dataService;       
    
        /// <summary>
        /// The lookup lists start as null. Each one is replaced with a new collection when a
        /// service callback delivers data, rather than being changed in place.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _hospitalList;
        private ObservableCollection<ForeignKeyItem> _loginList;
        private ObservableCollection<ForeignKeyItem> _transferPointList;

        public DeviceDefaultsViewModel(WorkstationDeviceDefaultsDTO model, ILookupsDataService dataService)
        {
            Model = model;
            Validator = new WorkstationDeviceDefaultsValidator();
            
            _dataService = dataService;

            // Must come after _dataService is assigned, because it calls that service.
            GetAuthenticationData();
        }
        
        public Guid? LoginId
        {
            get { return Model.LoginId; }
            set
            {
                // Skips notifications when a binding writes back the same id. A null id is
                // compared like any other value, so clearing a selection still notifies.
                if (Model.LoginId != value)
                {
                    Model.LoginId = value;
                    RaisePropertyChanged(() => LoginId);
                    // The validity of the whole DTO can change with this field, so bindings on
                    // IsFieldsValid are told to read it again.
                    RaisePropertyChanged(() => IsFieldsValid);
                }
            }
        }

        public Guid? HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                    RaisePropertyChanged(() => IsFieldsValid);
                }
            }
        }

        public Guid? TransferPointId
        {
            get { return Model.TransferPointId; }
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                    RaisePropertyChanged(() => IsFieldsValid);
                }
            }
        }

        public string PhoneNumber
        {
            get { return Model.PhoneNumber; }
            set
            {
                if (Model.PhoneNumber != value)
                {
                    Model.PhoneNumber = value;
                    RaisePropertyChanged(() => IsFieldsValid);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> LoginList
        {
            get { return _loginList; }
            set
            {
                if (_loginList != value)
                {
                    _loginList = value;
                    RaisePropertyChanged(() => LoginList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> HospitalList
        {
            get { return _hospitalList; }
            set
            {
                if (_hospitalList != value)
                {
                    _hospitalList = value;
                    RaisePropertyChanged(() => HospitalList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TransferPointList
        {
            get { return _transferPointList; }
            set
            {
                if (_transferPointList != value)
                {
                    _transferPointList = value;
                    RaisePropertyChanged(() => TransferPointList);
                }
            }
        }

        private void GetAuthenticationData()
        {
            // Each callback builds a new collection sorted by Description and assigns it through
            // the setter, so the view gets one PropertyChanged per list. For example, items
            // described "B" and "A" end up in the order "A", "B".
            _dataService.GetAllTransferPointsByDefaultSite(list => { TransferPointList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, false);

            _dataService.GetAllLoginsForSite(list => LoginList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);

            _dataService.GetAllHospitals(list => HospitalList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
        }


        /// <summary>
        /// The result is not cached. Each read validates the entire Model again, so it reflects
        /// every field change without keeping extra state.
        /// </summary>
        public bool IsFieldsValid
        {
            get
            {
                var result = GetValidatorResult();
                return result.IsValid;
            }
        }

        private ValidationResult GetValidatorResult()
        {
            return Validator.Validate(Model);
        }

        protected override ValidationResult Validate()
        {
            var result = GetValidatorResult();
            if (result.IsValid == false)
            {
                // An empty property name tells INotifyPropertyChanged listeners that all
                // properties may have changed, so every bound field reads its value again.
                this.RaisePropertyChanged(string.Empty);
            }
            return result;
        }

        public override bool CanSave()
        {
            return false;
        }

        public override void Save()
        {
        }

        protected override void CreateDefaultModel()
        {
        }
    }
}
