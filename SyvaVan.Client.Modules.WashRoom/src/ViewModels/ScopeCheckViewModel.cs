/*
 * Drives the manual wash and inspection form for a single scope check record, holding a
 * WashAreaScopeCheckDTO as its model. Each of the three checks (valve separation, leak test,
 * visual inspection) appears as a pair of Pass/Fail flags kept in private fields, and these are
 * folded into one nullable result on the model: true, false, or null when neither flag is set.
 * Navigation first creates an empty model; for an existing record the load response then replaces
 * it and seeds the flags from its stored results. Saving sends the model as it stands and hands
 * back the server's entity only on success, and validation runs just the Header rule set.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Washer;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    [Export(typeof (IScopeCheckViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScopeCheckViewModel : AddEditRecordViewModel<WashAreaScopeCheckDTO>, IScopeCheckViewModel
    {
        // Button Commands
        private readonly DelegateCommand _suppressScanAutoEnter;

        // Properties
        private bool _valveSeperationPass;
        private bool _valveSeperationFail;

        private bool _leakTestPass;
        private bool _leakTestFail;

        private bool _visualInspectionPass;
        private bool _visualInspectionFail;

        [ImportingConstructor]
        public ScopeCheckViewModel(ILookupsDataService dataService)
        {
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);

            Validator = new WashAreaScopeCheckValidator();
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }
        
        public string Description
        {
            get { return Model.Description; }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        public string UserCode
        {
            get { return Model.UserCode; }
        }

        public string GIAI
        {
            get { return Model.GIAI; }
        }

        public bool IsRecordValve
        {
            get { return Model.IsRecordValve; }
        }

        public bool IsRecordLeak
        {
            get { return Model.IsRecordLeak; }
        }

        public bool IsRecordInspection
        {
            get { return Model.IsRecordInspection; }
        }

        /// <summary>
        /// Computed from the three record flags and has no setter, so it only updates when
        /// RefreshReadOnlyFields raises it after a load.
        /// </summary>
        public bool IsRecordOptionsVisible
        {
            get { return IsRecordValve || IsRecordLeak || IsRecordInspection; }
        }

        public string BrushBatchNumber
        {
            get { return Model.BrushBatchNumber; }
            set
            {
                if (Model.BrushBatchNumber != value)
                {
                    Model.BrushBatchNumber = value;
                    RaisePropertyChanged(() => BrushBatchNumber);
                }
            }
        }

        public string Comment
        {
            get { return Model.Comment; }
            set
            {
                if (Model.Comment != value)
                {
                    Model.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        public bool ValveSeperationPass
        {
            get { return _valveSeperationPass; }
            set
            {
                if (_valveSeperationPass != value)
                {
                    _valveSeperationPass = value;
                    // The opposite flag is cleared before UpdatePassFailFields runs so the model
                    // takes the new value. Clearing Pass here is not strictly needed, because Pass
                    // is tested first, but the view must still be notified of it.
                    if (_valveSeperationFail && _valveSeperationPass)
                    {
                        _valveSeperationFail = false;
                        RaisePropertyChanged(() => ValveSeperationFail);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => ValveSeperationPass);
                }
            }
        }

        public bool ValveSeperationFail
        {
            get { return _valveSeperationFail; }
            set
            {
                if (_valveSeperationFail != value)
                {
                    _valveSeperationFail = value;
                    // This clearing matters. If Pass is already true and Fail is set, leaving Pass
                    // on would make UpdatePassFailFields write true, because it tests Pass first.
                    // Clearing Pass gives false as expected.
                    if (_valveSeperationFail && _valveSeperationPass)
                    {
                        _valveSeperationPass = false;
                        RaisePropertyChanged(() => ValveSeperationPass);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => ValveSeperationFail);
                }
            }
        }

        public bool LeakTestPass
        {
            get { return _leakTestPass; }
            set
            {
                if (_leakTestPass != value)
                {
                    _leakTestPass = value;
                    if (_leakTestFail && _leakTestPass)
                    {
                        _leakTestFail = false;
                        RaisePropertyChanged(() => LeakTestFail);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => LeakTestPass);
                }
            }
        }

        public bool LeakTestFail
        {
            get { return _leakTestFail; }
            set
            {
                if (_leakTestFail != value)
                {
                    _leakTestFail = value;
                    if (_leakTestFail && _leakTestPass)
                    {
                        _leakTestPass = false;
                        RaisePropertyChanged(() => LeakTestPass);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => LeakTestFail);
                }
            }
        }

        public bool VisualInspectionPass
        {
            get { return _visualInspectionPass; }
            set
            {
                if (_visualInspectionPass != value)
                {
                    _visualInspectionPass = value;
                    if (_visualInspectionFail && _visualInspectionPass)
                    {
                        _visualInspectionFail = false;
                        RaisePropertyChanged(() => VisualInspectionFail);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => VisualInspectionPass);
                }
            }
        }

        public bool VisualInspectionFail
        {
            get { return _visualInspectionFail; }
            set
            {
                if (_visualInspectionFail != value)
                {
                    _visualInspectionFail = value;
                    if (_visualInspectionFail && _visualInspectionPass)
                    {
                        _visualInspectionPass = false;
                        RaisePropertyChanged(() => VisualInspectionPass);
                    }
                    UpdatePassFailFields();
                    RaisePropertyChanged(() => VisualInspectionFail);
                }
            }
        }

        /// <summary>
        /// Target of SuppressScanAutoEnter.
        /// </summary>
        private void DoNothing()
        {
        }      

        /// <summary>
        /// These properties only read through to Model and have no setters that raise change
        /// events, so the view must be told once a new model has been assigned.
        /// </summary>
        private void RefreshReadOnlyFields()
        {
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => UniqueCode);
            RaisePropertyChanged(() => UserCode);
            RaisePropertyChanged(() => GIAI);
            RaisePropertyChanged(() => IsRecordValve);
            RaisePropertyChanged(() => IsRecordLeak);
            RaisePropertyChanged(() => IsRecordInspection);
            RaisePropertyChanged(() => IsRecordOptionsVisible);
        }

        /// <summary>
        /// Turns each flag pair into the model's nullable result: Pass gives true, else Fail gives
        /// false, else null. For example, Pass=false and Fail=true gives false, and both false
        /// gives null. Because Pass is tested first, it would win if both were ever true, which is
        /// why the setters keep them exclusive.
        /// </summary>
        private void UpdatePassFailFields()
        {
            if (_valveSeperationPass)
            {
                Model.ValveSeperationResult = true;
            }
            else if (_valveSeperationFail)
            {
                Model.ValveSeperationResult = false;
            }
            else
            {
                Model.ValveSeperationResult = null;
            }

            if (_leakTestPass)
            {
                Model.LeakTestResult = true;
            }
            else if (_leakTestFail)
            {
                Model.LeakTestResult = false;
            }
            else
            {
                Model.LeakTestResult = null;
            }

            if (_visualInspectionPass)
            {
                Model.VisualInspectionResult = true;
            }
            else if (_visualInspectionFail)
            {
                Model.VisualInspectionResult = false;
            }
            else
            {
                Model.VisualInspectionResult = null;
            }
        }

        // View has been added to the region
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The empty model is created before the base call, so Model is never null while the
            // base navigation runs. For an existing record, the load response replaces it later.
            Title = "Scope Manual Wash and Inspection";
            IsErrorReportingDisabled = true;

            CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }

        // Load transaction
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Load Transaction
            DataService.DispatchRequest<GetScopeCheckRequest, ScopeCheckResponse>(new GetScopeCheckRequest { EntityId = id },
                response =>
                {
                    // The whole model is swapped for the server's entity, so every property the
                    // view binds to must be raised again below.
                    Model = response.Entity;
                    RefreshReadOnlyFields();
                    RaisePropertyChanged(() => BrushBatchNumber);
                    RaisePropertyChanged(() => Comment);

                    // The flags are written straight to the fields, not through the setters, so
                    // the loaded results are not rewritten by UpdatePassFailFields. Comparing a
                    // nullable bool with == true or == false makes a null result leave both flags
                    // false. For example, LeakTestResult = false gives leak Pass=false and
                    // Fail=true.
                    _valveSeperationPass = Model.ValveSeperationResult == true;
                    _valveSeperationFail = Model.ValveSeperationResult == false;
                    _leakTestPass = Model.LeakTestResult == true;
                    _leakTestFail = Model.LeakTestResult == false;
                    _visualInspectionPass = Model.VisualInspectionResult == true;
                    _visualInspectionFail = Model.VisualInspectionResult == false;
                    // Raised only after all six fields are set, so the view never sees a pair that
                    // is half updated.
                    RaisePropertyChanged(() => ValveSeperationPass);
                    RaisePropertyChanged(() => ValveSeperationFail);
                    RaisePropertyChanged(() => LeakTestPass);
                    RaisePropertyChanged(() => LeakTestFail);
                    RaisePropertyChanged(() => VisualInspectionPass);
                    RaisePropertyChanged(() => VisualInspectionFail);
                    // The callback is invoked only once the response has been applied, so anything
                    // it triggers sees the loaded model and flags.
                    callback.Invoke();
                });
        }

        // Clear Views
        protected override void InitViewData()
        {
            // For a new record the flags go through their setters, not the fields, so the Fail
            // side is cleared as well, the model results go back to null and the view is notified,
            // before the base clears the rest. A loaded record keeps the flags read from its
            // results (this runs after the load).
            if (!IsEditing)
            {
                // Setting Fail again after Pass is still needed, because clearing Pass does not
                // touch Fail.
                ValveSeperationPass = false;
                ValveSeperationFail = false;

                LeakTestPass = false;
                LeakTestFail = false;

                VisualInspectionPass = false;
                VisualInspectionFail = false;
            }
            base.InitViewData();
        }

        // Initialise empty model
        protected override void CreateDefaultModel()
        {
            // All three results start out null here, which matches the flag fields being false.
            Model = new WashAreaScopeCheckDTO();
        }

        // Call Save Endpoint
        protected override void DispatchSaveRequest(Action<WashAreaScopeCheckDTO> onSaved)
        {
            // The live Model is sent, and its results already reflect the flags because every flag
            // setter updates them at once.
            DataService.DispatchRequest<SaveScopeCheckRequest, ScopeCheckResponse>(new SaveScopeCheckRequest { Entity = Model },
                response =>
                {
                    // onSaved receives the entity returned by the server, not the local Model. On
                    // a failed response it is never called, so any follow-up it performs is
                    // skipped.
                    if (response.IsSuccess)
                        onSaved.Invoke(response.Entity);
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The permission the save action is checked against.
            return PermissionEnum.WashRoomRecordSave;
        }

        protected override ValidationResult Validate()
        {
            // The null selector leaves rule choice to the rule-set name, so only the rules in the
            // Header rule set of WashAreaScopeCheckValidator are applied to the model.
            return Validator.Validate(Model, null, ValidationLevel.Header.ToString());
        }
    }
}
