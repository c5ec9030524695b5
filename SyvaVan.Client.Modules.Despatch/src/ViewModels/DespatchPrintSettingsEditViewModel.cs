/*
 * Lets an operator edit a site's despatch printing settings. A SiteSettingsUpdateDTO fetched for
 * the despatch setting group becomes Model. It is wrapped in the nested SettingsViewModel, whose
 * constructor copies each recognised entry into a bindable typed property. On Save,
 * UpdateBaseModel writes those properties back into the same DTO entries and sets IsChanged only
 * where a value differs. DispatchSaveRequest then sends the DTO only if at least one entry is
 * flagged. Setting is null until a fetch reply has arrived, so a reply must come before anything
 * can be saved.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Exported under its interface for MEF composition. KeepAlive = false tells the Prism region
    /// to remove the view once it is deactivated, rather than keep it.
    /// </summary>
    [Export(typeof(IDespatchPrintSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchPrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IDespatchPrintSettingsEditViewModel
    {
        #region Constructors

        /// <summary>
        /// MEF supplies the despatch data service when it creates this export.
        /// </summary>
        [ImportingConstructor]
        public DespatchPrintSettingsEditViewModel(IDespatchDataService despatchDataService)
        {
            _despatchDataService = despatchDataService;
        }

        /// <summary>
        /// The view binds to this wrapper. It is null until a fetch reply arrives and is replaced
        /// by a new wrapper on each reply. The != check compares references, because
        /// SettingsViewModel overrides Equals but not the operator.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add mode creates no new record. It loads the despatch settings of the default site
        /// location held by AuthorizationService, so the screen always edits an existing settings
        /// set. The base handling runs first, then the request. Model and Setting are replaced only
        /// inside the reply callback, which overwrites whatever Model held before.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Despatch Printing Settings";
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = AuthorizationService.DefaultSiteLocationId,
                GroupType = SettingGroupEnum.Despatch
            }, response =>
            {
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
            });

        }

        /// <summary>
        /// A placeholder DTO with no settings entries. The DTO from a fetch reply replaces it.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// Here id is the site location whose despatch settings are fetched, not the id of a
        /// settings record. The callback is invoked inside the reply handler, after Model and
        /// Setting are set, so anything the caller does in it sees the loaded settings.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Despatch Printing Settings";
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = id,
                GroupType = SettingGroupEnum.Despatch
            }, response =>
            {
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
                callback();
            });
        }

        /// <summary>
        /// Saving needs SiteSettingsEdit. This is a different permission from DespatchPrintingEdit,
        /// which the despatch screen asks for in its operator scan when it opens this view.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SiteSettingsEdit;
        }

        public override void Save()
        {
            // The edited values must be copied into the DTO first, because DispatchSaveRequest
            // looks at the IsChanged flags that this sets. Nothing is saved until the settings
            // reply has arrived.
            if (Setting == null) return;
            Setting.UpdateBaseModel();
            base.Save();
        }

        /// <summary>
        /// Setting.Model is the DTO the wrapper was built from, which UpdateBaseModel has just
        /// edited in place. If no entry has IsChanged set, no request is sent and onSaved is not
        /// invoked, so the caller's after-save steps do not run. The user gets a notification
        /// instead.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest
                {
                    Entity = Setting.Model
                }, response =>
                    {
                        // The "SiteSettingsClient" key is invalidated before onSaved runs, so
                        // whatever onSaved sets off happens after the invalidation.
                        DataService.Invalidate("SiteSettingsClient");
                        // The DTO returned by the server, not Setting.Model, is what onSaved
                        // receives.
                        onSaved.Invoke(response.Entity);
                    });
            }
            else
            {
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }
        }

        private void FetchSiteSettingsRecord(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        #endregion Methods

        #region Fields

        private SettingsViewModel _setting;
        private readonly IDespatchDataService _despatchDataService;

        #endregion Fields

        /// <summary>
        /// A bindable view of one SiteSettingsUpdateDTO. Flags and copy counts live in private
        /// fields. They are filled from the DTO entries matched by their definition's ReferenceCode
        /// and are written back only when UpdateBaseModel runs, so editing a property never changes
        /// the DTO directly.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            private SiteSettingsUpdateDTO _model;
            private bool _printingSplitByTP;
            private bool _referenceSplitByTrolley;
            private bool _referenceSplitByTP;
            private bool _referenceCombine;
            private bool _displayPrintOptionsOnIssue;
            /// <summary>
            /// Nullable because the stored BooleanValue is kept as it is, null included. No
            /// property exposes it, so its only role is to carry the loaded value back on save.
            /// </summary>
            private bool? _ignoreTransferPointDespatchTabs;

            public bool DisplayPrintOptions
            {
                get { return _displayPrintOptionsOnIssue; }
                set
                {
                    if (_displayPrintOptionsOnIssue != value)
                    {
                        _displayPrintOptionsOnIssue = value;
                        RaisePropertyChanged(() => DisplayPrintOptions);
                    }
                }
            }

            public bool ReferenceSplitByTrolley
            {
                get { return _referenceSplitByTrolley; }
                set
                {
                    if (_referenceSplitByTrolley != value)
                    {
                        _referenceSplitByTrolley = value;
                        RaisePropertyChanged(() => ReferenceSplitByTrolley);
                    }
                }
            }

            public bool ReferenceSplitByTP
            {
                get { return _referenceSplitByTP; }
                set
                {
                    if (_referenceSplitByTP != value)
                    {
                        _referenceSplitByTP = value;
                        RaisePropertyChanged(() => ReferenceSplitByTP);
                    }
                }
            }

            public bool ReferenceCombine
            {
                get { return _referenceCombine; }
                set
                {
                    if (_referenceCombine != value)
                    {
                        _referenceCombine = value;
                        RaisePropertyChanged(() => ReferenceCombine);
                    }
                }
            }

            public bool PrintingSplitByTP
            {
                get { return _printingSplitByTP; }
                set
                {
                    if (_printingSplitByTP != value)
                    {
                        _printingSplitByTP = value;
                        RaisePropertyChanged(() => PrintingSplitByTP);
                    }
                }
            }

            /// <summary>
            /// An inverse view that shares the _printingSplitByTP field, so the split and combine
            /// choices drive one stored flag. Example: with splitting on, setting this to true
            /// finds value equal to the field (true == true), so the field becomes false and the
            /// getter now returns true.
            /// </summary>
            public bool PrintingCombine
            {
                get { return !_printingSplitByTP; }
                set
                {
                    if (_printingSplitByTP == value)
                    {
                        _printingSplitByTP = !value;
                        RaisePropertyChanged(() => PrintingCombine);
                    }
                }
            }

            private long _invoiceCopies;

            /// <summary>
            /// Copy counts are held as long. The DTO's nullable number is truncated by the (long)
            /// cast on load, so 2.7 becomes 2, and it is passed back as a double on save.
            /// </summary>
            public long InvoiceCopies
            {
                get { return _invoiceCopies; }
                set
                {
                    if (_invoiceCopies != value)
                    {
                        _invoiceCopies = value;
                        RaisePropertyChanged(() => InvoiceCopies);
                    }
                }
            }

            private long _deliveryNoteCopies;

            public long DeliveryNoteCopies
            {
                get { return _deliveryNoteCopies; }
                set
                {
                    if (_deliveryNoteCopies != value)
                    {
                        _deliveryNoteCopies = value;
                        RaisePropertyChanged(() => DeliveryNoteCopies);
                    }
                }
            }

            private long _statementCopies;

            public long StatementCopies
            {
                get { return _statementCopies; }
                set
                {
                    if (_statementCopies != value)
                    {
                        _statementCopies = value;
                        RaisePropertyChanged(() => StatementCopies);
                    }
                }
            }

            private long _satelliteDeliveryCopies;

            public long SatelliteDeliveryCopies
            {
                get { return _satelliteDeliveryCopies; }
                set
                {
                    if (_satelliteDeliveryCopies != value)
                    {
                        _satelliteDeliveryCopies = value;
                        RaisePropertyChanged(() => SatelliteDeliveryCopies);
                    }
                }
            }

            private long _trolleyNoteCopies;

            public long TrolleyNoteCopies
            {
                get { return _trolleyNoteCopies; }
                set
                {
                    if (_trolleyNoteCopies != value)
                    {
                        _trolleyNoteCopies = value;
                        RaisePropertyChanged(() => TrolleyNoteCopies);
                    }
                }
            }


            /// <summary>
            /// Only entries whose ReferenceCode matches a case below are read. Every other entry
            /// stays untouched in the DTO and goes back exactly as loaded. The boolean and numeric
            /// cases call .Value on a nullable, so a handled entry with no value throws
            /// InvalidOperationException and the wrapper is not built.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // The DTO is kept by reference, so UpdateBaseModel edits the very entries that the
                // save request will send.
                _model = model;

                foreach (var setting in model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.DespatchPrintingSplitByTransferPointEnabled:
                            PrintingSplitByTP = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.DisplayPrintOptionsOnIssue:
                            DisplayPrintOptions = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IgnoreTransferPointDespatchTabs:
                            _ignoreTransferPointDespatchTabs = setting.BooleanValue;
                            break;
                        case SettingEnum.ReferenceSplit:
                            SetReferenceSplit(setting.TextValue);
                            break;
                        case SettingEnum.InvoiceCopies:
                            InvoiceCopies = (long)setting.NumberValue.Value;
                            break;
                        case SettingEnum.DeliveryNoteCopies:
                            DeliveryNoteCopies = (long)setting.NumberValue.Value;
                            break;
                        case SettingEnum.StatementCopies:
                            StatementCopies = (long)setting.NumberValue.Value;
                            break;
                        case SettingEnum.SatelliteDeliveryCopies:
                            SatelliteDeliveryCopies = (long)setting.NumberValue.Value;
                            break;
                        case SettingEnum.TrolleyNoteCopies:
                            TrolleyNoteCopies = (long)setting.NumberValue.Value;
                            break;
                    }
                }
            }

            /// <summary>
            /// Must run before the save request, because that request checks IsChanged. Each
            /// handled entry is compared with the current field value and overwritten only when
            /// they differ, so opening and saving with no edits leaves every flag false. IsChanged
            /// is set here but never cleared. An entry flagged by an earlier call stays flagged
            /// even if its value is later set back.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.DespatchPrintingSplitByTransferPointEnabled:
                            CheckBool(setting, _printingSplitByTP);
                            break;
                        case SettingEnum.DisplayPrintOptionsOnIssue:
                            CheckBool(setting, _displayPrintOptionsOnIssue);
                            break;
                        case SettingEnum.IgnoreTransferPointDespatchTabs:
                            // A null loaded value is skipped, so it stays null and is not flagged.
                            if (_ignoreTransferPointDespatchTabs.HasValue)
                                CheckBool(setting, _ignoreTransferPointDespatchTabs.Value);
                            break;
                        case SettingEnum.ReferenceSplit:
                            CheckReferenceSplit(setting);
                            break;
                        case SettingEnum.InvoiceCopies:
                            CheckNumeric(setting, _invoiceCopies);
                            break;
                        case SettingEnum.DeliveryNoteCopies:
                            CheckNumeric(setting, _deliveryNoteCopies);
                            break;
                        case SettingEnum.StatementCopies:
                            CheckNumeric(setting, _statementCopies);
                            break;
                        case SettingEnum.SatelliteDeliveryCopies:
                            CheckNumeric(setting, _satelliteDeliveryCopies);
                            break;
                        case SettingEnum.TrolleyNoteCopies:
                            CheckNumeric(setting, _trolleyNoteCopies);
                            break;
                    }
                }
            }

            /// <summary>
            /// Maps the stored text to exactly one of the three flags. Any other text, null
            /// included, matches no case and leaves all three flags as they were, which is false on
            /// a new wrapper. CheckReferenceSplit then computes "None", so such an entry is
            /// rewritten to "None" and flagged on the next save.
            /// </summary>
            private void SetReferenceSplit(string selectedOption)
            {
                switch (selectedOption)
                {
                    case "None":
                        ReferenceSplitByTrolley = false;
                        ReferenceSplitByTP = false;
                        ReferenceCombine = true;
                        break;
                    case "TransferPoint":
                        ReferenceSplitByTrolley = false;
                        ReferenceSplitByTP = true;
                        ReferenceCombine = false;
                        break;
                    case "Trolley":
                        ReferenceSplitByTrolley = true;
                        ReferenceSplitByTP = false;
                        ReferenceCombine = false;
                        break;
                }
            }

            /// <summary>
            /// The reverse mapping. ReferenceSplitByTP wins over ReferenceSplitByTrolley, and
            /// ReferenceCombine is not read, so any state with both split flags false yields
            /// "None". Example: TP false and Trolley true give "Trolley"; if the stored text was
            /// "None", it becomes "Trolley" and the entry is flagged.
            /// </summary>
            private void CheckReferenceSplit(SettingDTO setting)
            {
                var srelectedOption = "None";

                if (ReferenceSplitByTP)
                {
                    srelectedOption = "TransferPoint";
                }
                else if (ReferenceSplitByTrolley)
                {
                    srelectedOption = "Trolley";
                }

                if (setting.TextValue != srelectedOption)
                {
                    setting.TextValue = srelectedOption;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Takes a double, so the long copy counts widen implicitly. The != is lifted over the
            /// nullable NumberValue, so a null stored value always counts as different and is
            /// overwritten and flagged.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            private void CheckString(SettingDTO setting, string value)
            {
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// The same compare-then-write rule for the nullable BooleanValue. Since null != false
            /// is true, a missing value becomes an explicit false and is flagged.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }

            public SiteSettingsUpdateDTO Model => _model;

            /// <summary>
            /// Identity is the DTO's Id. Two wrappers built from DTOs with the same Id are equal
            /// even if their edited values differ. GetHashCode uses the same Id, so hashing agrees
            /// with Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                var siteView = obj as SettingsViewModel;

                if (siteView != null)
                {
                    return _model.Id.Equals(siteView._model.Id);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }
    }
}
