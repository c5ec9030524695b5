/*
 * Loads the user-option group of site settings for a site location and lets the user edit them
 * through the nested SettingsViewModel: when adding, it loads the user's default location, and
 * when editing, it loads a given id. Each load reply becomes Model and is wrapped in a new
 * SettingsViewModel that shares the same DTO. That wrapper copies each known entry into a bindable
 * property and later writes the properties back. Save first has the wrapper push its field values
 * into the DTO entries, flagging those that differ, and then hands over to the base save.
 * DispatchSaveRequest sends the whole DTO only when some entry is flagged, and it drops the client
 * settings cache when the reply comes back. Until a load reply arrives, Setting is null and Save
 * does nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. Prism drops the view from its region when the user
    /// navigates away, so each visit builds a fresh instance and reloads the settings.
    /// </summary>
    [Export(typeof(IWashAreaSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WashAreaSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IWashAreaSettingsEditViewModel
    {
        /// <summary>
        /// Stays null from construction until a load reply arrives. Save tests it and returns
        /// early. DispatchSaveRequest reads through it directly, so it relies on a load having
        /// completed first.
        /// </summary>
        private SettingsViewModel _setting;

        /// <summary>
        /// MEF creates the instance through this parameterless constructor. DataService and
        /// AuthorizationService, used throughout, are not assigned here. No request is sent until
        /// one of the OnNavigateToView overrides runs.
        /// </summary>
        [ImportingConstructor]
        public WashAreaSettingsEditViewModel()
        {

        }

        /// <summary>
        /// Read live from AuthorizationService on each get, with no change notification. Bindings
        /// pick up a licence or function change only when the view is rebuilt.
        /// </summary>
        public bool IsEnableSetChecking
        {
            get
            {
                return AuthorizationService.HasSetCheckingFunction;
            }
        }

        /// <summary>
        /// A live, unnotified read like IsEnableSetChecking, but of the implant function. It has no
        /// link to the WashAreaAllowExternalDecon value inside Setting, which comes from the loaded
        /// settings instead.
        /// </summary>
        public bool ShowExternalDecontamination
        {
            get
            {
                return AuthorizationService.HasImplantFunction;
            }
        }

        /// <summary>
        /// A licence check read on each get, like the two properties above. None of the three
        /// depends on Setting, so they already give answers before the load reply arrives.
        /// </summary>
        public bool IsTransferModuleEnabled
        {
            get { return AuthorizationService.IsTransferModuleLicenced; }
        }

        /// <summary>
        /// SettingsViewModel does not overload the != operator, so this compares references. Each
        /// load creates a new instance, so every load raises the notification even when the Equals
        /// override would match on Id.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                if (_setting != value)
                {
                    _setting = value;
                    // Prism resolves the property name from the lambda, so the notification name
                    // follows a rename of Setting. Bindings whose path goes through Setting then
                    // re-read every setting from the new instance.
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// With no id to edit, the settings of the user's default site location are loaded instead
        /// of a blank model.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // The base handler runs first and Title is assigned after it, so this text is the one
            // left in place when the method returns.
            base.OnNavigateToViewForAdding();
            this.Title = "Wash Area Settings";

            // The reply arrives through the callback, so this method returns with Setting still
            // null. Until the callback runs, the screen has no settings to show and Save does
            // nothing. Unlike the editing path, this path has no callback for the caller to wait
            // on.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = AuthorizationService.DefaultSiteLocationId,
                GroupType = SettingGroupEnum.UserOptions
            },
            response =>
            {
                // Setting wraps the same DTO instance as Model. Edits written back by
                // UpdateBaseModel therefore also change Model.
                Model = response.Entity;
                // A new wrapper is built for each reply. Bindings move to it through the Setting
                // notification, and the wrapper reads its starting values from the DTO just
                // assigned to Model.
                Setting = new SettingsViewModel(Model);
            });
        }

        /// <summary>
        /// Placeholder DTO with nothing set. Both load paths replace Model with the reply's DTO,
        /// and this class never builds a SettingsViewModel from the placeholder.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SiteSettingsUpdateDTO { };
        }

        /// <summary>
        /// The callback runs only after Model and Setting are assigned, so the caller sees
        /// populated data. If the request never answers, the callback never runs.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Title is set before the request goes out, so it already shows while the settings are
            // still loading.
            this.Title = "Wash Area Settings";
            // The given id fills the same EntityId slot that the adding path fills with the
            // default site location id, and the group is the same UserOptions group. Both paths
            // therefore fetch the same kind of settings record and differ only in which key they
            // pass.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = id,
                GroupType = SettingGroupEnum.UserOptions
            },
            response =>
            {
                // Model is assigned before Setting is built. By the time the Setting notification
                // fires, Model already holds the reply's DTO, and the two refer to one object.
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
                callback();
            });

        }

        protected override PermissionEnum GetSavePermission()
        {
            // Returns the same fixed permission for the adding and editing paths, whichever site
            // location was loaded. Nothing here depends on the loaded settings.
            return PermissionEnum.ManageWasherSettings;
        }

        /// <summary>
        /// UpdateBaseModel must run before base.Save. DispatchSaveRequest decides whether to send
        /// by reading the IsChanged flags, and only UpdateBaseModel sets them. If the order were
        /// swapped, edits would be reported as "No settings have been changed".
        /// </summary>
        public override void Save()
        {
            // A Save that comes before the load reply returns silently. No notification is shown,
            // UpdateBaseModel does not run, and base.Save is not called.
            if (this.Setting == null) return;
            this.Setting.UpdateBaseModel();
            // This runs only after every handled entry has been compared and, where different,
            // overwritten and flagged. If UpdateBaseModel throws, base.Save is not reached.
            base.Save();
        }

        /// <summary>
        /// The whole settings collection is sent, not just the changed entries. The IsChanged flags
        /// on each entry tell the receiver which entries were edited.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // IsChanged is only ever set to true here, never cleared. The check is therefore true
            // when any entry was flagged, including by an earlier Save on the same DTO.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                // Setting.Model is the same instance as Model because both come from the reply's
                // Entity. The object sent is therefore the one UpdateBaseModel has just written
                // into, with its flags set.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                    new SaveSiteSettingsUpdateRequest
                    {
                        Entity = this.Setting.Model
                    },
                    response =>
                    {
                        // Drops the client-side cache under this key, so later reads of site
                        // settings fetch the saved values instead of stale ones.
                        DataService.Invalidate("SiteSettingsClient");
                        // The cache is dropped before onSaved runs, so anything onSaved triggers
                        // that reads site settings does not find the stale entry. onSaved receives
                        // the reply's entity rather than the DTO that was sent.
                        onSaved(response.Entity);
                    });
            }
            else
            {
                // When nothing changed, no request is sent and onSaved is never called. The
                // caller's save completion does not run in this case.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }

            
        }

        void OnGetSiteSettingsComplete(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        /// <summary>
        /// Flat two-way binding surface over the list of SettingDTO entries. Each entry is matched
        /// by its SettingDefinition.ReferenceCode. To add a setting, add a field, a property, and a
        /// case in both the constructor and UpdateBaseModel. Without the second case, edits to it
        /// are never saved.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// Backing fields start at false or 0. A setting whose code has no entry in the loaded
            /// DTO keeps that default on screen. UpdateBaseModel then has no entry to write it to,
            /// so changing it has no effect on what is sent.
            /// </summary>
            private bool _showPacksInAreaGrid;
            private bool _allowArrivalsFunction;
            private bool _allowReturnsFunction;
            private bool _allowWardProcedure;
            private bool _allowMissingItems;
            private bool _allowNonConformance;
            private bool _showExternalDecon;
            private bool _allowPackExtraProcess;
            private bool _allowLocateRecords;
            private bool _allowLockSetsItems;
            private bool _allowUnlockSetsItems;
            private bool _allowTemporaryPriorities;
            private bool _allowPermanentPriorities;
            private bool _allowRemovePriorities;
            
            private bool _washAreaAllowSendMessage;
            private bool _showImageandDocumentAssist;
            private bool _showTheatreGroupSummary;
            private bool _allowCreateWorkOrder;
            private bool _allowCommentEditing;
            private bool _showTodayReport;
            private bool _allowManualWash;
            private bool _allowInspection;
            private bool _allowSetChecking;
            private bool _editCycleNumbers;
            private bool _checkTheatreStockGroup;
            private bool _showCycleContentReport;
            private bool _allowTagLabelPrint;
            private bool _allowCycleHistory;

            private bool _recordPatientId;
            private bool _confirmPatientIDs;
            private bool _patientIdMandatory;
            
            private bool _checkTrolleyContent;
            private bool _disableReturnByTrolley;
            private bool _skipDirtyReturns;
            private bool _allowManualEntryofCycleNumbers;
            private bool _allowRewash;
            private bool _extraProcessFailLock;
            private bool _multiAddNonConformanceUnload;
            private bool _packRatingValidationMandatory;
            private bool _washerShowContentCount;
            /// <summary>
            /// Held as double because the constructor fills it from NumberValue.Value. A stored
            /// fractional value such as 2.5 passes through unchanged, since this class does no
            /// rounding.
            /// </summary>
            private double _washerContentNotifyLevel;
            private bool _produceDocumentOnUnload;
            private bool _printItemDefaultDocuments;
            private bool _printSpecifiedDocuments;
            /// <summary>
            /// The seven print quantities are held the same way. No range is enforced in this
            /// class, so a negative or fractional quantity is kept as entered and written back as
            /// it is.
            /// </summary>
            private double _washerUnloadPrintChecklistQuantity;
            private double _washerUnloadPrintMainLabelQuantity;
            private double _washerUnloadPrintSecondaryLabelQuantity;
            private double _washerUnloadPrintHeavyLabelQuantity;
            private double _washerUnloadPrintPriorityLabelQuantity;
            private double _washerUnloadPrintFreeFormatLabelQuantity;
            private double _washerUnloadPrintMissingLabelQuantity;
            private bool _washerUnloadPrintTraySet;

            /// <summary>
            /// Assigned only in the constructor, so every read and every write-back in this
            /// instance targets the DTO the instance was built from.
            /// </summary>
            private SiteSettingsUpdateDTO _model;
            private bool _showCartButtons;

            /// <summary>
            /// Reads every matching entry into its property. Codes with no case are ignored and
            /// left untouched. If a code appears twice, the last entry's value wins here.
            /// BooleanValue.Value and NumberValue.Value throw InvalidOperationException when the
            /// stored value is null, so each listed entry must carry a value of the matching kind.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // The DTO is kept by reference, not copied. UpdateBaseModel writes back into the
                // object the caller holds.
                _model = model;

                // A null Settings list, or an entry whose SettingDefinition is null, throws here.
                // An empty list leaves every property at its default of false or 0.
                foreach (SettingDTO sett in model.Settings)
                    switch (sett.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.WashAreaAllowCommentEditing:
                            // Values are assigned through the properties, so PropertyChanged fires
                            // during construction. No view is bound yet at that point.
                            WashAreaAllowCommentEditing = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowCreateWO:
                            // WashAreaAllowCreateWO is backed by _allowCreateWorkOrder, and the
                            // write-back case for this code reads that same field.
                            WashAreaAllowCreateWO = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowImageandDocumentAssist:
                            // The property says Allow, but its field is
                            // _showImageandDocumentAssist. The write-back case for this code must
                            // name that field.
                            WashAreaAllowImageandDocumentAssist = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowPackExtraProcess:
                            WashAreaAllowPackExtraProcess = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowTagLabelPrint:
                            // The property name differs from the code and the field. The pairing
                            // here and in UpdateBaseModel is what links them.
                            AllowTagLabelPrint = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowExternalDecon:
                            WashAreaAllowExternalDecon = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowLocateRecords:
                            WashAreaAllowLocateRecords = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowLockSetsItems:
                            WashAreaAllowLockSetsItems = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowManualEntryofCycleNumbers:
                            WashAreaAllowManualEntryofCycleNumbers = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowMissingItems:
                            WashAreaAllowMissingItems = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowNonConformance:
                            // WashAreaAllowNonConformance and MultiAddNonConformanceUnload,
                            // further down, are separate codes with separate fields. Loading one
                            // does not affect the other.
                            WashAreaAllowNonConformance = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowPermanentPriorities:
                            WashAreaAllowPermanentPriorities = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowRemovePriorities:
                            WashAreaAllowRemovePriorities = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowArrivalsFunction:
                            WashAreaAllowArrivalsFunction = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowReturnsFunction:
                            WashAreaAllowReturnsFunction = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowSendMessage:
                            WashAreaAllowSendMessage = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowSetChecking:
                            // This loads the stored WashAreaAllowSetChecking value whatever the
                            // owner's IsEnableSetChecking returns. The two are not linked anywhere
                            // in this class.
                            WashAreaAllowSetChecking = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowTemporaryPriorities:
                            WashAreaAllowTemporaryPriorities = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowUnlockSetsItems:
                            WashAreaAllowUnlockSetsItems = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowWardProcedure:
                            WashAreaAllowWardProcedure = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaConfirmPatientIDs:
                            WashAreaConfirmPatientIDs = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaPatientIdMandatory:
                            WashAreaPatientIdMandatory = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaEditCycleNumbers:
                            WashAreaEditCycleNumbers = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaRecordPatientId:
                            WashAreaRecordPatientId = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaShowCartButtons:
                            WashAreaShowCartButtons = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaShowTodayReport:
                            WashAreaShowTodayReport = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaShowTheatreGroupSummary:
                            WashAreaShowTheatreGroupSummary = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaSkipDirtyReturns:
                            WashAreaSkipDirtyReturns = sett.BooleanValue.Value;
                            break;
                        // ManualWash and Inspection come in the opposite order in UpdateBaseModel.
                        // Each entry is matched by its own code, so case order does not change the
                        // result in either method.
                        case SettingEnum.WashAreaAllowManualWash:
                            WashAreaAllowManualWash = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowInspection:
                            WashAreaAllowInspection = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.ProduceDocumentOnUnload:
                            ProduceDocumentOnUnload = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowRewash:
                            WashAreaAllowRewash = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.ExtraProcessFailLock:
                            ExtraProcessFailLock = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.MultiAddNonConformanceUnload:
                            MultiAddNonConformanceUnload = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaShowCycleContentReport:
                            WashAreaShowCycleContentReport = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaShowContentCount:
                            // Backed by _washerShowContentCount, which mixes washer into an
                            // otherwise WashArea name. The write-back case for this code reads
                            // that field.
                            WashAreaShowContentCount = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaContentNotifyLevel:
                            // Numeric settings read NumberValue. Every other case reads
                            // BooleanValue.
                            WashAreaContentNotifyLevel = sett.NumberValue.Value;
                            break;
                        case SettingEnum.PrintItemDefaultDocuments:
                            PrintItemDefaultDocuments = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.PrintSpecifiedDocuments:
                            PrintSpecifiedDocuments = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintChecklistQuantity:
                            WasherUnloadPrintChecklistQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintMainLabelQuantity:
                            WasherUnloadPrintMainLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintSecondaryLabelQuantity:
                            WasherUnloadPrintSecondaryLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintHeavyLabelQuantity:
                            WasherUnloadPrintHeavyLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintPriorityLabelQuantity:
                            WasherUnloadPrintPriorityLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintFreeFormatLabelQuantity:
                            WasherUnloadPrintFreeFormatLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintMissingLabelQuantity:
                            WasherUnloadPrintMissingLabelQuantity = sett.NumberValue.Value;
                            break;
                        case SettingEnum.WasherUnloadPrintTraySet:
                            // TraySet sits among the numeric quantities but is a boolean entry. It
                            // is read through BooleanValue here and written back through
                            // CheckBool.
                            WasherUnloadPrintTraySet = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WasherCheckTheatreStockGroup:
                            // The code is WasherCheckTheatreStockGroup, while the property is
                            // WashAreaCheckTheatreStockGroup and the field is
                            // _checkTheatreStockGroup. Only this case and its partner in
                            // UpdateBaseModel tie the three together.
                            WashAreaCheckTheatreStockGroup = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.PackRatingValidationMandatory:
                            PackRatingValidationMandatory = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaCheckTrolleyContent:
                            // CheckTrolleyContent and DisableReturnByTrolley drop the WashArea
                            // prefix that their codes carry, so bindings must use the shorter
                            // names.
                            CheckTrolleyContent = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaDisableReturnByTrolley:
                            DisableReturnByTrolley = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.WashAreaAllowCycleHistory:
                            WashAreaAllowCycleHistory = sett.BooleanValue.Value;
                            break;
                        case SettingEnum.ShowPacksInAreaGrid:
                            ShowPacksInAreaGrid = sett.BooleanValue.Value;
                            break;
                    }
            }

            /// <summary>
            /// Copies the backing fields into the DTO entries and flags each entry whose value
            /// differs. It reads fields rather than properties, so each case must name the field
            /// behind the property that the constructor case set. If a code appears twice, every
            /// copy gets the same value.
            /// </summary>
            public void UpdateBaseModel()
            {
                // Worked case: an entry stored as true whose property the user unticks leaves the
                // field false, so CheckBool writes false and sets IsChanged. If the user ticks it
                // back before saving, field and stored value are equal again and nothing is
                // flagged. Fields are read directly, so this method raises no property
                // notifications.
                foreach (SettingDTO sett in _model.Settings)
                    switch (sett.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.WashAreaAllowCommentEditing:
                            // The field names do not always match the property names. For example,
                            // WashAreaAllowExternalDecon is backed by _showExternalDecon. Check
                            // the property getter when editing these pairs.
                            CheckBool(sett, _allowCommentEditing);
                            break;
                        case SettingEnum.WashAreaAllowCreateWO:
                            // Reads _allowCreateWorkOrder, the field behind WashAreaAllowCreateWO.
                            // It is not a field named after the property or the code.
                            CheckBool(sett, _allowCreateWorkOrder);
                            break;
                        case SettingEnum.WashAreaAllowImageandDocumentAssist:
                            // Reads _showImageandDocumentAssist, the field behind
                            // WashAreaAllowImageandDocumentAssist, matching the constructor case
                            // for this code.
                            CheckBool(sett, _showImageandDocumentAssist);
                            break;
                        case SettingEnum.WashAreaAllowPackExtraProcess:
                            CheckBool(sett, _allowPackExtraProcess);
                            break;
                        case SettingEnum.WashAreaAllowTagLabelPrint:
                            // Reads _allowTagLabelPrint, the field behind the property
                            // AllowTagLabelPrint, which the constructor sets for this code.
                            CheckBool(sett, _allowTagLabelPrint);
                            break;
                        case SettingEnum.WashAreaAllowExternalDecon:
                            CheckBool(sett, _showExternalDecon);
                            break;
                        case SettingEnum.WashAreaAllowLocateRecords:
                            CheckBool(sett, _allowLocateRecords);
                            break;
                        case SettingEnum.WashAreaAllowLockSetsItems:
                            CheckBool(sett, _allowLockSetsItems);
                            break;
                        case SettingEnum.WashAreaAllowManualEntryofCycleNumbers:
                            CheckBool(sett, _allowManualEntryofCycleNumbers);
                            break;
                        case SettingEnum.WashAreaAllowMissingItems:
                            CheckBool(sett, _allowMissingItems);
                            break;
                        case SettingEnum.WashAreaAllowNonConformance:
                            CheckBool(sett, _allowNonConformance);
                            break;
                        case SettingEnum.WashAreaAllowPermanentPriorities:
                            CheckBool(sett, _allowPermanentPriorities);
                            break;
                        case SettingEnum.WashAreaAllowRemovePriorities:
                            CheckBool(sett, _allowRemovePriorities);
                            break;
                        case SettingEnum.WashAreaAllowArrivalsFunction:
                            CheckBool(sett, _allowArrivalsFunction);
                            break;
                        case SettingEnum.WashAreaAllowReturnsFunction:
                            CheckBool(sett, _allowReturnsFunction);
                            break;
                        case SettingEnum.WashAreaAllowSendMessage:
                            CheckBool(sett, _washAreaAllowSendMessage);
                            break;
                        case SettingEnum.WashAreaAllowSetChecking:
                            CheckBool(sett, _allowSetChecking);
                            break;
                        case SettingEnum.WashAreaAllowTemporaryPriorities:
                            CheckBool(sett, _allowTemporaryPriorities);
                            break;
                        case SettingEnum.WashAreaAllowUnlockSetsItems:
                            CheckBool(sett, _allowUnlockSetsItems);
                            break;
                        case SettingEnum.WashAreaAllowWardProcedure:
                            CheckBool(sett, _allowWardProcedure);
                            break;
                        case SettingEnum.WashAreaConfirmPatientIDs:
                            CheckBool(sett, _confirmPatientIDs);
                            break;
                        case SettingEnum.WashAreaPatientIdMandatory:
                            CheckBool(sett, _patientIdMandatory);
                            break;
                        case SettingEnum.WashAreaEditCycleNumbers:
                            CheckBool(sett, _editCycleNumbers);
                            break;
                        case SettingEnum.WashAreaRecordPatientId:
                            CheckBool(sett, _recordPatientId);
                            break;
                        case SettingEnum.WashAreaShowCartButtons:
                            CheckBool(sett, _showCartButtons);
                            break;
                        case SettingEnum.WashAreaShowTodayReport:
                            CheckBool(sett, _showTodayReport);
                            break;
                        case SettingEnum.WashAreaShowTheatreGroupSummary:
                            CheckBool(sett, _showTheatreGroupSummary);
                            break;
                        case SettingEnum.WashAreaSkipDirtyReturns:
                            CheckBool(sett, _skipDirtyReturns);
                            break;
                        case SettingEnum.WashAreaAllowInspection:
                            CheckBool(sett, _allowInspection);
                            break;
                        case SettingEnum.WashAreaAllowManualWash:
                            CheckBool(sett, _allowManualWash);
                            break;
                        case SettingEnum.ProduceDocumentOnUnload:
                            // Only the ProduceDocumentOnUnload field is written here. The derived
                            // IsSpecifiedDocumentsSelected has no entry of its own and plays no
                            // part in saving.
                            CheckBool(sett, _produceDocumentOnUnload);
                            break;
                        case SettingEnum.WashAreaAllowRewash:
                            CheckBool(sett, _allowRewash);
                            break;
                        case SettingEnum.ExtraProcessFailLock:
                            CheckBool(sett, _extraProcessFailLock);
                            break;
                        case SettingEnum.MultiAddNonConformanceUnload:
                            CheckBool(sett, _multiAddNonConformanceUnload);
                            break;
                        case SettingEnum.WashAreaShowCycleContentReport:
                            CheckBool(sett, _showCycleContentReport);
                            break;
                        case SettingEnum.WashAreaShowContentCount:
                            // Reads _washerShowContentCount, the field the
                            // WashAreaShowContentCount property reads and writes.
                            CheckBool(sett, _washerShowContentCount);
                            break;
                        case SettingEnum.WashAreaContentNotifyLevel:
                            // Numeric settings go through CheckNumeric. Boolean settings go
                            // through CheckBool. Using the wrong helper would write to the wrong
                            // value slot of the entry.
                            CheckNumeric(sett, _washerContentNotifyLevel);
                            break;
                        case SettingEnum.PrintItemDefaultDocuments:
                            CheckBool(sett, _printItemDefaultDocuments);
                            break;
                        case SettingEnum.PrintSpecifiedDocuments:
                            CheckBool(sett, _printSpecifiedDocuments);
                            break;
                        case SettingEnum.WasherUnloadPrintChecklistQuantity:
                            // Quantities are written through CheckNumeric. For example, with a
                            // stored 2 and a field of 3, NumberValue becomes 3 and the entry is
                            // flagged. With both at 2, the entry is left alone.
                            CheckNumeric(sett, _washerUnloadPrintChecklistQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintMainLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintMainLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintSecondaryLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintSecondaryLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintHeavyLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintHeavyLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintPriorityLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintPriorityLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintFreeFormatLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintFreeFormatLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintMissingLabelQuantity:
                            CheckNumeric(sett, _washerUnloadPrintMissingLabelQuantity);
                            break;
                        case SettingEnum.WasherUnloadPrintTraySet:
                            // A boolean case among the numeric ones. It uses CheckBool, matching
                            // the BooleanValue read in the constructor.
                            CheckBool(sett, _washerUnloadPrintTraySet);
                            break;
                        case SettingEnum.WasherCheckTheatreStockGroup:
                            // The code WasherCheckTheatreStockGroup is written from
                            // _checkTheatreStockGroup, the field behind
                            // WashAreaCheckTheatreStockGroup.
                            CheckBool(sett, _checkTheatreStockGroup);
                            break;
                        case SettingEnum.PackRatingValidationMandatory:
                            CheckBool(sett, _packRatingValidationMandatory);
                            break;
                        case SettingEnum.WashAreaCheckTrolleyContent:
                            // Reads _checkTrolleyContent, the field behind CheckTrolleyContent,
                            // whose code keeps the WashArea prefix.
                            CheckBool(sett, _checkTrolleyContent);
                            break;
                        case SettingEnum.WashAreaDisableReturnByTrolley:
                            CheckBool(sett, _disableReturnByTrolley);
                            break;
                        case SettingEnum.WashAreaAllowCycleHistory:
                            CheckBool(sett, _allowCycleHistory);
                            break;
                        case SettingEnum.ShowPacksInAreaGrid:
                            CheckBool(sett, _showPacksInAreaGrid);
                            break;
                    }
            }

            /// <summary>
            /// Each setter below compares with its field first and returns without notifying when
            /// the value is the same. Re-assigning an equal value, or the constructor assigning
            /// false to a field that is already false, raises nothing.
            /// </summary>
            public bool ShowPacksInAreaGrid
            {
                get { return _showPacksInAreaGrid; }
                set
                {
                    if (_showPacksInAreaGrid != value)
                    {
                        _showPacksInAreaGrid = value;
                        RaisePropertyChanged(() => ShowPacksInAreaGrid);
                    }
                }
            }

            /// <summary>
            /// The arrivals and returns functions are two independent flags with their own codes.
            /// Changing one leaves the other untouched.
            /// </summary>
            public bool WashAreaAllowArrivalsFunction
            {
                get { return _allowArrivalsFunction; }
                set
                {
                    if (_allowArrivalsFunction != value)
                    {
                        _allowArrivalsFunction = value;
                        RaisePropertyChanged(() => WashAreaAllowArrivalsFunction);
                    }
                }
            }

            public bool WashAreaAllowReturnsFunction
            {
                get { return _allowReturnsFunction; }
                set
                {
                    if (_allowReturnsFunction != value)
                    {
                        _allowReturnsFunction = value;
                        RaisePropertyChanged(() => WashAreaAllowReturnsFunction);
                    }
                }
            }

            public bool WashAreaAllowWardProcedure
            {
                get { return _allowWardProcedure; }
                set
                {
                    if (_allowWardProcedure != value)
                    {
                        _allowWardProcedure = value;
                        RaisePropertyChanged(() => WashAreaAllowWardProcedure);
                    }
                }
            }
            public bool WashAreaAllowLocateRecords
            {
                get { return _allowLocateRecords; }
                set
                {
                    if (_allowLocateRecords != value)
                    {
                        _allowLocateRecords = value;
                        RaisePropertyChanged(() => WashAreaAllowLocateRecords);
                    }
                }
            }
            /// <summary>
            /// Lock and unlock are stored as two independent flags. Enabling one neither sets nor
            /// clears the other.
            /// </summary>
            public bool WashAreaAllowLockSetsItems
            {
                get { return _allowLockSetsItems; }
                set
                {
                    if (_allowLockSetsItems != value)
                    {
                        _allowLockSetsItems = value;
                        RaisePropertyChanged(() => WashAreaAllowLockSetsItems);
                    }
                }
            }
            public bool WashAreaAllowUnlockSetsItems
            {
                get { return _allowUnlockSetsItems; }
                set
                {
                    if (_allowUnlockSetsItems != value)
                    {
                        _allowUnlockSetsItems = value;
                        RaisePropertyChanged(() => WashAreaAllowUnlockSetsItems);
                    }
                }
            }
            /// <summary>
            /// The temporary, permanent and remove priority flags are stored and saved separately.
            /// No rule among them is applied in this class.
            /// </summary>
            public bool WashAreaAllowTemporaryPriorities
            {
                get { return _allowTemporaryPriorities; }
                set
                {
                    if (_allowTemporaryPriorities != value)
                    {
                        _allowTemporaryPriorities = value;
                        RaisePropertyChanged(() => WashAreaAllowTemporaryPriorities);
                    }
                }
            }
            public bool WashAreaAllowPermanentPriorities
            {
                get { return _allowPermanentPriorities; }
                set
                {
                    if (_allowPermanentPriorities != value)
                    {
                        _allowPermanentPriorities = value;
                        RaisePropertyChanged(() => WashAreaAllowPermanentPriorities);
                    }
                }
            }
            public bool WashAreaAllowRemovePriorities
            {
                get { return _allowRemovePriorities; }
                set
                {
                    if (_allowRemovePriorities != value)
                    {
                        _allowRemovePriorities = value;
                        RaisePropertyChanged(() => WashAreaAllowRemovePriorities);
                    }
                }
            }

            public bool WashAreaAllowMissingItems
            {
                get { return _allowMissingItems; }
                set
                {
                    if (_allowMissingItems != value)
                    {
                        _allowMissingItems = value;
                        RaisePropertyChanged(() => WashAreaAllowMissingItems);
                    }
                }
            }
            public bool WashAreaAllowNonConformance
            {
                get { return _allowNonConformance; }
                set
                {
                    if (_allowNonConformance != value)
                    {
                        _allowNonConformance = value;
                        RaisePropertyChanged(()=>WashAreaAllowNonConformance);
                    }
                }
            }
            public bool WashAreaAllowSendMessage
            {
                get { return _washAreaAllowSendMessage; }
                set
                {
                    if (_washAreaAllowSendMessage != value)
                    {
                        _washAreaAllowSendMessage = value;
                        RaisePropertyChanged(()=>WashAreaAllowSendMessage);
                    }
                }
            }
            /// <summary>
            /// Backed by _allowCreateWorkOrder rather than a field named after the property. The
            /// constructor and write-back cases both go through that field.
            /// </summary>
            public bool WashAreaAllowCreateWO
            {
                get { return _allowCreateWorkOrder; }
                set
                {
                    if (_allowCreateWorkOrder != value)
                    {
                        _allowCreateWorkOrder = value;
                        RaisePropertyChanged(()=> WashAreaAllowCreateWO);
                    }
                }
            }
            public bool WashAreaAllowCommentEditing
            {
                get { return _allowCommentEditing; }
                set
                {
                    if (_allowCommentEditing != value)
                    {
                        _allowCommentEditing = value;
                        RaisePropertyChanged(()=>WashAreaAllowCommentEditing);
                    }
                }
            }

            /// <summary>
            /// The field name uses show, while the property and the code use Allow. All three refer
            /// to one value.
            /// </summary>
            public bool WashAreaAllowImageandDocumentAssist
            {
                get { return _showImageandDocumentAssist; }
                set
                {
                    if (_showImageandDocumentAssist != value)
                    {
                        _showImageandDocumentAssist = value;
                        RaisePropertyChanged(() => WashAreaAllowImageandDocumentAssist);

                    }
                }
            }

            public bool WashAreaAllowPackExtraProcess
            {
                get { return _allowPackExtraProcess; }
                set
                {
                    if (_allowPackExtraProcess != value)
                    {
                        _allowPackExtraProcess = value;
                        RaisePropertyChanged(() => WashAreaAllowPackExtraProcess);
                    }
                }
            }

            /// <summary>
            /// Bindings must use this name. WashAreaAllowTagLabelPrint exists here only as the
            /// setting code.
            /// </summary>
            public bool AllowTagLabelPrint
            {
                get { return _allowTagLabelPrint; }
                set
                {
                    if (_allowTagLabelPrint != value)
                    {
                        _allowTagLabelPrint = value;
                        RaisePropertyChanged(() => AllowTagLabelPrint);
                    }
                }
            }
            public bool WashAreaAllowExternalDecon
            {
                get { return _showExternalDecon; }
                set
                {
                    if (_showExternalDecon != value)
                    {
                        _showExternalDecon = value;
                        RaisePropertyChanged(()=> WashAreaAllowExternalDecon);
                    }
                }
            }
            public bool WashAreaShowTodayReport
            {
                get { return _showTodayReport; }
                set
                {
                    if (_showTodayReport != value)
                    {
                        _showTodayReport = value;
                        RaisePropertyChanged(()=>WashAreaShowTodayReport);
                    }
                }
            }
            public bool WashAreaShowTheatreGroupSummary
            {
                get { return _showTheatreGroupSummary; }
                set
                {
                    if (_showTheatreGroupSummary != value)
                    {
                        _showTheatreGroupSummary = value;
                        RaisePropertyChanged(()=>WashAreaShowTheatreGroupSummary);
                    }
                }
            }
            public bool WashAreaSkipDirtyReturns
            {
                get { return _skipDirtyReturns; }
                set
                {
                    if (_skipDirtyReturns != value)
                    {
                        _skipDirtyReturns = value;
                        RaisePropertyChanged(()=>WashAreaSkipDirtyReturns);
                    }
                }
            }
            public bool WashAreaShowCartButtons
            {
                get { return _showCartButtons; }
                set
                {
                    if (_showCartButtons != value)
                    {
                        _showCartButtons = value;
                        RaisePropertyChanged(()=>WashAreaShowCartButtons);
                    }
                }
            }
            /// <summary>
            /// Editing cycle numbers and manual entry of cycle numbers, below, are separate
            /// settings with separate codes, fields and notifications.
            /// </summary>
            public bool WashAreaEditCycleNumbers
            {
                get { return _editCycleNumbers; }
                set
                {
                    if (_editCycleNumbers != value)
                    {
                        _editCycleNumbers = value;
                        RaisePropertyChanged(()=>WashAreaEditCycleNumbers);
                    }
                }
            }
            public bool WashAreaAllowManualEntryofCycleNumbers
            {
                get { return _allowManualEntryofCycleNumbers; }
                set
                {
                    if (_allowManualEntryofCycleNumbers != value)
                    {
                        _allowManualEntryofCycleNumbers = value;
                        RaisePropertyChanged(()=>WashAreaAllowManualEntryofCycleNumbers);
                    }
                }
            }

            /// <summary>
            /// The record, confirm and mandatory patient id flags are each stored on their own.
            /// Nothing in this class makes one require another, so any combination can be saved.
            /// </summary>
            public bool WashAreaRecordPatientId
            {
                get { return _recordPatientId; }
                set
                {
                    if (_recordPatientId != value)
                    {
                        _recordPatientId = value;
                        RaisePropertyChanged(()=>WashAreaRecordPatientId);
                    }
                }
            }
            public bool WashAreaConfirmPatientIDs
            {
                get { return _confirmPatientIDs; }
                set
                {
                    if (_confirmPatientIDs != value)
                    {
                        _confirmPatientIDs = value;
                        RaisePropertyChanged(()=>WashAreaConfirmPatientIDs);
                    }
                }
            }

            public bool WashAreaPatientIdMandatory
            {
                get { return _patientIdMandatory; }
                set
                {
                    if (_patientIdMandatory != value)
                    {
                        _patientIdMandatory = value;
                        RaisePropertyChanged(()=> WashAreaPatientIdMandatory);
                    }
                }
            }

            public bool WashAreaAllowSetChecking
            {
                get { return _allowSetChecking; }
                set
                {
                    if (_allowSetChecking != value)
                    {
                        _allowSetChecking = value;
                        RaisePropertyChanged(()=>WashAreaAllowSetChecking);
                    }
                }
            }
            public bool WashAreaAllowManualWash
            {
                get { return _allowManualWash; }
                set
                {
                    if (_allowManualWash != value)
                    {
                        _allowManualWash = value;
                        RaisePropertyChanged(()=> WashAreaAllowManualWash);
                    }
                }
            }
            public bool WashAreaAllowInspection
            {
                get { return _allowInspection; }
                set
                {
                    if (_allowInspection != value)
                    {
                        _allowInspection = value;
                        RaisePropertyChanged(()=>WashAreaAllowInspection);
                    }
                }
            }
            public bool ProduceDocumentOnUnload
            {
                get { return _produceDocumentOnUnload; }
                set
                {
                    if(_produceDocumentOnUnload != value)
                    {
                        _produceDocumentOnUnload = value;
                        RaisePropertyChanged(() => ProduceDocumentOnUnload);
                        // IsSpecifiedDocumentsSelected is derived from this value. Without this
                        // second notification, bindings on it would stay stale when this toggle
                        // changes.
                        RaisePropertyChanged(() => IsSpecifiedDocumentsSelected);
                    }
                }
            }
            public bool WashAreaAllowRewash
            {
                get { return _allowRewash; }
                set
                {
                    if(_allowRewash != value)
                    {
                        _allowRewash = value;
                        RaisePropertyChanged(() => WashAreaAllowRewash);
                    }
                }
            }
            public bool ExtraProcessFailLock
            {
                get { return _extraProcessFailLock; }
                set
                {
                    if(_extraProcessFailLock != value)
                    {
                        _extraProcessFailLock = value;
                        RaisePropertyChanged(() => ExtraProcessFailLock);
                    }
                }
            }
            public bool MultiAddNonConformanceUnload
            {
                get { return _multiAddNonConformanceUnload; }
                set
                {
                    if(_multiAddNonConformanceUnload != value)
                    {
                        _multiAddNonConformanceUnload = value;
                        RaisePropertyChanged(() => MultiAddNonConformanceUnload);
                    }
                }
            }
            public bool WashAreaShowCycleContentReport
            {
                get { return _showCycleContentReport; }
                set
                {
                    if(_showCycleContentReport != value)
                    {
                        _showCycleContentReport = value;
                        RaisePropertyChanged(() => WashAreaShowCycleContentReport);
                    }
                }
            }
            public bool WashAreaShowContentCount
            {
                get { return _washerShowContentCount; }
                set
                {
                    if(_washerShowContentCount != value)
                    {
                        _washerShowContentCount = value;
                        RaisePropertyChanged(() => WashAreaShowContentCount);
                    }
                }
            }
            /// <summary>
            /// The comparison is exact double equality. For example, 5 against 5.0000001 counts as
            /// a change and raises the notification.
            /// </summary>
            public double WashAreaContentNotifyLevel
            {
                get { return _washerContentNotifyLevel; }
                set
                {
                    if (_washerContentNotifyLevel != value)
                    {
                        _washerContentNotifyLevel = value;
                        RaisePropertyChanged(() => WashAreaContentNotifyLevel);
                    }
                }
            }
            public bool WashAreaAllowCycleHistory
            {
                get { return _allowCycleHistory; }
                set
                {
                    if (_allowCycleHistory != value)
                    {
                        _allowCycleHistory = value;
                        RaisePropertyChanged(() => WashAreaAllowCycleHistory);
                    }
                }
            }
            /// <summary>
            /// This flag is not part of IsSpecifiedDocumentsSelected. Unlike
            /// PrintSpecifiedDocuments, its setter raises only its own notification.
            /// </summary>
            public bool PrintItemDefaultDocuments
            {
                get { return _printItemDefaultDocuments; }
                set
                {
                    if (_printItemDefaultDocuments != value)
                    {
                        _printItemDefaultDocuments = value;
                        RaisePropertyChanged(() => PrintItemDefaultDocuments);
                    }
                }
            }
            public bool PrintSpecifiedDocuments
            {
                get { return _printSpecifiedDocuments; }
                set
                {
                    if (_printSpecifiedDocuments != value)
                    {
                        _printSpecifiedDocuments = value;
                        RaisePropertyChanged(() => PrintSpecifiedDocuments);
                        // Also raises the derived flag, for the same reason as
                        // ProduceDocumentOnUnload.
                        RaisePropertyChanged(() => IsSpecifiedDocumentsSelected);
                    }
                }
            }
            /// <summary>
            /// The first of seven print quantity setters. Each takes any double, including
            /// negatives and fractions, and notifies only when the exact value differs.
            /// </summary>
            public double WasherUnloadPrintChecklistQuantity
            {
                get { return _washerUnloadPrintChecklistQuantity; }
                set
                {
                    if (_washerUnloadPrintChecklistQuantity != value)
                    {
                        _washerUnloadPrintChecklistQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintChecklistQuantity);
                    }
                }
            }
            public double WasherUnloadPrintMainLabelQuantity
            {
                get { return _washerUnloadPrintMainLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintMainLabelQuantity != value)
                    {
                        _washerUnloadPrintMainLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintMainLabelQuantity);
                    }
                }
            }
            public double WasherUnloadPrintSecondaryLabelQuantity
            {
                get { return _washerUnloadPrintSecondaryLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintSecondaryLabelQuantity != value)
                    {
                        _washerUnloadPrintSecondaryLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintSecondaryLabelQuantity);
                    }
                }
            }
            public double WasherUnloadPrintHeavyLabelQuantity
            {
                get { return _washerUnloadPrintHeavyLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintHeavyLabelQuantity != value)
                    {
                        _washerUnloadPrintHeavyLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintHeavyLabelQuantity);
                    }
                }
            }
            public double WasherUnloadPrintPriorityLabelQuantity
            {
                get { return _washerUnloadPrintPriorityLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintPriorityLabelQuantity != value)
                    {
                        _washerUnloadPrintPriorityLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintPriorityLabelQuantity);
                    }
                }
            }
            public double WasherUnloadPrintFreeFormatLabelQuantity
            {
                get { return _washerUnloadPrintFreeFormatLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintFreeFormatLabelQuantity != value)
                    {
                        _washerUnloadPrintFreeFormatLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintFreeFormatLabelQuantity);
                    }
                }
            }
            public double WasherUnloadPrintMissingLabelQuantity
            {
                get { return _washerUnloadPrintMissingLabelQuantity; }
                set
                {
                    if (_washerUnloadPrintMissingLabelQuantity != value)
                    {
                        _washerUnloadPrintMissingLabelQuantity = value;
                        RaisePropertyChanged(() => WasherUnloadPrintMissingLabelQuantity);
                    }
                }
            }
            public bool WasherUnloadPrintTraySet
            {
                get { return _washerUnloadPrintTraySet; }
                set
                {
                    if (_washerUnloadPrintTraySet != value)
                    {
                        _washerUnloadPrintTraySet = value;
                        RaisePropertyChanged(() => WasherUnloadPrintTraySet);
                    }
                }
            }
            /// <summary>
            /// True only when both ProduceDocumentOnUnload and PrintSpecifiedDocuments are true. It
            /// has no field of its own. Its notifications come from the setters of those two
            /// properties.
            /// </summary>
            public bool IsSpecifiedDocumentsSelected
            {
                // Worked case: with ProduceDocumentOnUnload true and PrintSpecifiedDocuments
                // false, this is false. Turning PrintSpecifiedDocuments on makes it true, and that
                // setter raises the change for it.
                get { return ProduceDocumentOnUnload && PrintSpecifiedDocuments; }
            }
            public bool WashAreaCheckTheatreStockGroup
            {
                get { return _checkTheatreStockGroup; }
                set
                {
                    if (_checkTheatreStockGroup != value)
                    {
                        _checkTheatreStockGroup = value;
                        RaisePropertyChanged(() => WashAreaCheckTheatreStockGroup);
                    }
                }
            }
            public bool PackRatingValidationMandatory
            {
                get { return _packRatingValidationMandatory; }
                set
                {
                    if (_packRatingValidationMandatory != value)
                    {
                        _packRatingValidationMandatory = value;
                        RaisePropertyChanged(() => PackRatingValidationMandatory);
                    }
                }
            }
            public bool CheckTrolleyContent
            {
                get { return _checkTrolleyContent; }
                set
                {
                    if (_checkTrolleyContent != value)
                    {
                        _checkTrolleyContent = value;
                        RaisePropertyChanged(() => CheckTrolleyContent);
                    }
                }
            }
            public bool DisableReturnByTrolley
            {
                get { return _disableReturnByTrolley; }
                set
                {
                    if (_disableReturnByTrolley != value)
                    {
                        _disableReturnByTrolley = value;
                        RaisePropertyChanged(() => DisableReturnByTrolley);
                    }
                }
            }
            /// <summary>
            /// Read-only access to the wrapped DTO. The owner uses it to test IsChanged and to send
            /// the save request.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Writes the value and flags the entry only when it differs. The comparison is exact
            /// after lifting to double?, so a null NumberValue against 0 counts as a change. For
            /// example, 0 becomes 0 with IsChanged set to true.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                // With NumberValue 4 and value 4, nothing is written. An entry that was flagged
                // earlier stays flagged, because this method never clears IsChanged.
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
            /// A null BooleanValue never equals true or false, so an entry stored with no value is
            /// always flagged on save and gets the current field value. An entry already flagged
            /// stays flagged even when the value now matches.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                // With BooleanValue true and value false, the entry becomes false and is flagged.
                // With both true, the entry is left exactly as it was.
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
            /// <summary>
            /// Two instances are equal when they wrap DTOs with the same Id, whatever their field
            /// values. GetHashCode uses the same Id to stay consistent with this.
            /// </summary>
            public override bool Equals(object obj)
            {
                // The as cast yields null for a null argument or for any other type, so both cases
                // return false rather than throwing.
                var trolleyJournal = obj as SettingsViewModel;
                if(trolleyJournal == null)
                {
                    return false;
                }
                // _model cannot be null here, because the constructor already read model.Settings.
                // Only the Id comparison decides the result.
                return _model.Id.Equals(trolleyJournal._model.Id);
            }
            public override int GetHashCode()
            {
                // Hashes the same Id that Equals compares, so two wrappers of DTOs with one Id
                // give equal hash codes.
                return _model.Id.GetHashCode();
            }
        }
    }
}
