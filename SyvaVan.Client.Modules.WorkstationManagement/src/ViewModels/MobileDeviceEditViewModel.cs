/*
 * A view model for editing a single mobile device record, built on a generic add/edit base for
 * WorkstationDeviceFullDTO. Every device property reads and writes the current Model directly, so
 * Model must be assigned (by CreateDefaultModel or by the edit load) before the view binds to
 * them. The base class is handed its hooks through overrides: loading an existing record by id,
 * filling the lookup lists, naming the save permission, creating a blank model and sending the
 * save request. Both the lookups and the record load are asynchronous and deliver their results
 * through callbacks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, and with KeepAlive false Prism drops the view from its
    /// region on navigating away, so each navigation gets a fresh instance and fresh state.
    /// </summary>
    [Export(typeof(IMobileDeviceEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class MobileDeviceEditViewModel
        : AddEditRecordViewModel<WorkstationDeviceFullDTO>, IMobileDeviceEditViewModel
    {
        #region Properties

        /// <summary>
        /// Bound with a string parameter; see ClearSelection for which parameter values have an
        /// effect.
        /// </summary>
        public ICommand ClearSelectionCommand => _clearCommand;
        #region Device Data Properties

        /// <summary>
        /// Each device property follows the same pattern: it passes through to the matching field
        /// of Model, and it raises PropertyChanged only when the value really changes, so assigning
        /// the same string again notifies no one.
        /// </summary>
        public string DeviceName
        {
            get { return Model.DeviceName; }
            set
            {
                if (Model.DeviceName != value)
                {
                    Model.DeviceName = value;
                    RaisePropertyChanged(() => DeviceName);
                }
            }
        }

        public string DeviceModel
        {
            get { return Model.Model; }
            set
            {
                if (Model.Model != value)
                {
                    Model.Model = value;
                    RaisePropertyChanged(() => DeviceModel);
                }
            }
        }

        public string OperatingSystem
        {
            get { return Model.OperatingSystem; }
            set
            {
                if (Model.OperatingSystem != value)
                {
                    Model.OperatingSystem = value;
                    RaisePropertyChanged(() => OperatingSystem);
                }
            }
        }

        public string SerialNumber
        {
            get { return Model.SerialNumber; }
            set
            {
                if (Model.SerialNumber != value)
                {
                    Model.SerialNumber = value;
                    RaisePropertyChanged(() => SerialNumber);
                }
            }
        }

        /// <summary>
        /// The nullable comparison is lifted, so going from null to a date, or from a date to null,
        /// counts as a change and notifies.
        /// </summary>
        public DateTime? AuthenticationDate
        {
            get { return Model.AuthenticationDate; }
            set
            {
                if (Model.AuthenticationDate != value)
                {
                    Model.AuthenticationDate = value;
                    RaisePropertyChanged(() => AuthenticationDate);
                }
            }
        }

        public string AuthenticationOperatorName
        {
            get { return Model.AuthenticationOperatorName; }
            set
            {
                if (Model.AuthenticationOperatorName != value)
                {
                    Model.AuthenticationOperatorName = value;
                    RaisePropertyChanged(() => AuthenticationOperatorName);
                }
            }
        }

        /// <summary>
        /// Null means no login is chosen; the same holds for HospitalId and TransferPointId below,
        /// which a combo box can bind to by Guid.
        /// </summary>
        public Guid? DefaultLoginId
        {
            get { return Model.DefaultLoginId; }
            set
            {
                if (Model.DefaultLoginId != value)
                {
                    Model.DefaultLoginId = value;
                    RaisePropertyChanged(() => DefaultLoginId);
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
                    RaisePropertyChanged(() => PhoneNumber);
                }
            }
        }

        /// <summary>
        /// Exposed as VersionNumber but stored in the DTO's VersionNo field.
        /// </summary>
        public string VersionNumber
        {
            get { return Model.VersionNo; }
            set
            {
                if (Model.VersionNo != value)
                {
                    Model.VersionNo = value;
                    RaisePropertyChanged(() => VersionNumber);
                }
            }
        }

        #endregion

        #region Filter & ComboBox Properties

        /// <summary>
        /// The lookup lists are replaced whole rather than filled in place, so the setter's
        /// notification is what makes a bound combo box pick up the loaded items.
        /// </summary>
        ObservableCollection<ForeignKeyItem> _siteLogins;
        public ObservableCollection<ForeignKeyItem> SiteLogins
        {
            get { return _siteLogins; }
            set
            {
                if (_siteLogins != value)
                {
                    _siteLogins = value;
                    RaisePropertyChanged(() => SiteLogins);
                }
            }
        }

        ObservableCollection<ForeignKeyItem> _hospitalList;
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

        ObservableCollection<ForeignKeyItem> _transferPointList;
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

        #endregion

        #endregion

        /// <summary>
        /// Lookup source for the three combo lists, kept apart from the base DataService that loads
        /// and saves the record.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Built once in the constructor and exposed through ClearSelectionCommand.
        /// </summary>
        DelegateCommand<string> _clearCommand;

        [ImportingConstructor]
        public MobileDeviceEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Device validation rules are supplied here for the base class to apply.
            Validator = new WorkstationDeviceValidator();
            _clearCommand = new DelegateCommand<string>(ClearSelection);
        }

        /// <summary>
        /// Only the exact value "PorterModule" does anything: it clears both the hospital and the
        /// transfer point together, and each setter notifies only if that id was set. Any other
        /// string, including null, is ignored.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "PorterModule")
            {
                HospitalId = null;
                TransferPointId = null;
            }
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set before the request goes out, so it shows while the record is still
            // loading.
            Title = "Edit Mobile Device";
            DataService.DispatchRequest<GetWorkstationDeviceRequest, WorkstationDeviceResponse>(new GetWorkstationDeviceRequest { EntityId = id }, r =>
            {
                Model = r.Entity;
                // The callback runs only after Model is replaced by the loaded entity, so whatever
                // it triggers sees the stored record and not the default one.
                callback();
            });
        }

        protected override void InitViewData()
        {
            // The base setup runs first, and the three lookup requests then start independently of
            // one another.
            base.InitViewData();

            // Each list is sorted by Description before it is wrapped; for example, items
            // described "Night" and "Day" come out as "Day", "Night".
            _dataService.GetAllLoginsForSite(list => SiteLogins = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x=> x.Description)), false);

            _dataService.GetAllHospitals(list => HospitalList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x=> x.Description)), false);

            _dataService.GetAllTransferPointsByDefaultSite(list => TransferPointList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x=> x.Description)), false);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // This is the permission the base class is given for saving a mobile device.
            return PermissionEnum.SaveMobileDevice;
        }

        protected override void DispatchSaveRequest(Action<WorkstationDeviceFullDTO> onSaved)
        {
            // The current Model is sent as the entity, and onSaved receives the entity returned in
            // the response rather than the local Model.
            DataService.DispatchRequest<SaveWorkstationDeviceRequest, WorkstationDeviceResponse>(new SaveWorkstationDeviceRequest {Entity = Model}, r => onSaved(r.Entity));
        }

        protected override void CreateDefaultModel()
        {
            // A blank DTO, so the pass-through properties have an object to read from when the
            // view is used to add a new device.
            Model = new WorkstationDeviceFullDTO();
        }
    }
}
