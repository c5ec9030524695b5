/*
 * Loads the storage-cabinet group of site settings for one site, shows each as a bindable boolean,
 * and sends the group back only when a value has changed. Both navigation paths dispatch
 * GetSiteSettingsUpdateRequest with GroupType StorageCabinet: adding uses the user's
 * DefaultSiteLocationId and editing uses the id passed in. The response becomes Model and is
 * wrapped in the nested SettingsViewModel, which copies each recognised setting's BooleanValue
 * into a property. On Save, UpdateBaseModel writes those properties back into the same SettingDTO
 * objects and sets IsChanged where a value differs. DispatchSaveRequest then sends the model only
 * if at least one flag is set. Model and Setting.Model are the same object, so edits made through
 * Setting are the ones that get saved.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
	/// View model for editing storage cabinet settings
	/// </summary>
	[Export(typeof(IStorageCabinetSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class StorageCabinetSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IStorageCabinetSettingsEditViewModel
    {
        /// <summary>
        /// Stays null until a load response arrives; Save checks for null so that it does nothing
        /// before then.
        /// </summary>
        private SettingsViewModel _setting;

        public SettingsViewModel Setting
        {
            get
            {
                return this._setting;
            }
            set
            {
                // SettingsViewModel does not overload the != operator, so this compares references
                // and ignores the Id-based Equals below. A new wrapper for the same settings Id
                // therefore still replaces the old one and raises PropertyChanged, which rebinds
                // the view to fresh values.
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }
        /// <summary>
		/// Constructor
		/// </summary>
		[ImportingConstructor]
        public StorageCabinetSettingsEditViewModel()
			: base()
		{

		}


        /// <summary>
		/// Performs actions when the view is activated for adding a new record
		/// </summary>
		protected override void OnNavigateToViewForAdding()
        {
            // The base runs first, so any default model it creates is replaced when the response
            // below assigns Model.
            base.OnNavigateToViewForAdding();

            // This title is also set on the editing path, so the screen reads the same either way.
            this.Title = "Storage Cabinet Module Settings";

            // When adding, no id is passed in, so the request uses the current user's default site
            // location as the site whose settings are loaded.
            this.DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = this.AuthorizationService.DefaultSiteLocationId,
                GroupType = SettingGroupEnum.StorageCabinet
            },
            response =>
            {
                // Model must be assigned before the wrapper is built because SettingsViewModel
                // reads model.Settings in its constructor. Unlike the editing path, this path has
                // no callback to invoke.
                this.Model = response.Entity;
                Setting = new SettingsViewModel(this.Model);
               
            });
        }

        /// <summary>
        /// Creates a default model
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // The empty DTO has no Settings filled in here. The real settings arrive only from the
            // load response on either navigation path.
            Model = new SiteSettingsUpdateDTO();
        }
        /// <summary>
		/// Performs actions when the view is activated for editing an existing record
		/// </summary>
		/// <param name="id">Id of the record that will be edited</param>
		protected override void OnNavigateToViewForEditing(Guid id,Action callback)
        {
            // Editing does not call the base navigation method. The title and the load below are
            // all the setup this path does.
            this.Title = "Storage Cabinet Module Settings";

            // The request uses the same GetSiteSettingsUpdateRequest shape as the adding path, but
            // EntityId is the id passed in rather than the user's default site.
            this.DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = id,
                GroupType = SettingGroupEnum.StorageCabinet
            },
            response =>
            {
                // Model is set before the wrapper so that Setting.Model and this.Model stay the
                // same instance.
                this.Model = response.Entity;
                this.Setting = new SettingsViewModel(this.Model);
                // The callback fires only after Model and Setting are both in place, so code that
                // continues after navigation sees loaded data.
                callback();
            });
        }

        /// <summary>
        /// Saving these settings is tied to the AmendSiteSettings permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AmendSiteSettings;
        }

        /// <summary>
        /// The override copies UI values into the DTO before the base save logic runs.
        /// </summary>
        public override void Save()
        {
            // A save triggered before the load response has arrived exits quietly and sends
            // nothing.
            if (Setting == null) return;
            // The copy has to come before base.Save. Any save request built from the model then
            // carries the edited values and the IsChanged flags set from them.
            Setting.UpdateBaseModel();
            base.Save();
        }
        /// <summary>
        /// Performs actions to save the record
        /// </summary>
        /// <param name="onSaved">Action invoked by handler once records are changed  </param>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // Setting.Model is the same DTO that UpdateBaseModel just marked. For example, if the
            // user only flips AllowSendMessage from false to true, exactly that one setting has
            // IsChanged true and the request is sent. If nothing was flipped, the else branch
            // runs.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                // The whole settings model is sent, unchanged entries included. Each entry's
                // IsChanged flag marks which ones were edited.
                this.DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new SaveSiteSettingsUpdateRequest
                {
                    Entity = Setting.Model
                },
                response =>
                {
                    // The client cache entry named "SiteSettingsClient" is dropped before onSaved.
                    // Later reads of site settings then come from the server rather than from
                    // values stored before this save.
                    DataService.Invalidate("SiteSettingsClient");
                    // onSaved gets the entity from the response, not the local model. This happens
                    // only on the changed path.
                    onSaved(response.Entity);
                    
                });
            }
            else
            {
                // When nothing changed, the user is told so and onSaved is not called, so callers
                // waiting on it receive nothing.
                this.RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }

        }

        /// <summary>
        /// Does the same as the load callbacks: it stores the response entity as Model and builds a
        /// new Setting wrapper from it.
        /// </summary>
        private void OnSettingsLoaded(SiteSettingsUpdateResponse response)
        {
            this.Model = response.Entity;
            Setting = new SettingsViewModel(this.Model);

        }

        /// <summary>
        /// View model for the storage cabinet settings
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // Keeps a reference to the model, not a copy. UpdateBaseModel later writes into
                // these same SettingDTO objects.
                _model = model;

                // Each setting is matched by its definition's ReferenceCode. Codes not listed
                // below are skipped here and are also skipped by UpdateBaseModel, so they are
                // never marked changed.
                foreach (var setting in model.Settings)
                {
                    // Each case reads BooleanValue.Value. A matched setting whose BooleanValue is
                    // null throws InvalidOperationException while the wrapper is being built.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.StorageCabinet_AllowLocateRecords:
                            // Writing through the property raises PropertyChanged. At construction
                            // time nothing is bound yet, and the outer Setting setter's
                            // notification is what refreshes the view.
                            StorageCabinetAllowLocateRecords = setting.BooleanValue.Value;
                            break;
                            
                        case SettingEnum.StorageCabinet_AllowLockSetsItems:
                            StorageCabinetAllowLockSetsItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowUnlockSetsItems:
                            StorageCabinetAllowUnlockSetsItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowTemporaryPrioritiesy:
                            StorageCabinetAllowTemporaryPriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowPermanentPriorities:
                            StorageCabinetAllowPermanentPriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowRemovePriorities:
                            StorageCabinetAllowRemovePriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowMissingItems:
                            StorageCabinetAllowMissingItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowNonConformance:
                            StorageCabinetAllowNonConformance = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowSendMessage:
                            StorageCabinetAllowSendMessage = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowImageandDocumentAssist:
                            StorageCabinetAllowImageandDocumentAssist = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_AllowPackExtraProcess:
                            StorageCabinetAllowPackExtraProcess = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_CheckTheatreStockGroup:
                            StorageCabinetCheckTheatreStockGroup = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_ConfirmRemovePackOnScan:
                            StorageCabinetConfirmRemovePackOnScan = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_ConfirmRemovePackOnSelect:
                            StorageCabinetConfirmRemovePackOnSelect = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_ExtraProcessFailLock:
                            StorageCabinetExtraProcessFailLock = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.StorageCabinet_ShowPacksInAreaGrid:
                            // Unlike the other cases, this one maps to a property without the
                            // StorageCabinet prefix. It is backed by _showPacksInAreaGrid.
                            ShowPacksInAreaGrid = setting.BooleanValue.Value;
                            break;

                    }
                        
                }
            }

            /// <summary>
            /// Updates the base model with the Ui properties
            /// </summary>
            public void UpdateBaseModel()
            {
                // Walks the same settings and the same ReferenceCode cases as the constructor, in
                // reverse direction. Each case passes the backing field that its property reads
                // and writes.
                foreach (var setting in _model.Settings)
                {
                    // A duplicate ReferenceCode in Settings would have each copy compared and
                    // updated on its own, because every matching entry is visited.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.StorageCabinet_AllowLocateRecords:
                           // The private field is passed rather than the property, which gives the
                           // same value since each getter just returns its field.
                           CheckBool(setting, _allowLocateRecords);
                            break;

                        case SettingEnum.StorageCabinet_AllowLockSetsItems:
                            CheckBool(setting, _allowLockSetsItems);
                            break;

                        case SettingEnum.StorageCabinet_AllowUnlockSetsItems:
                             CheckBool(setting, _allowUnlockSetsItems);
                            break;

                        case SettingEnum.StorageCabinet_AllowTemporaryPrioritiesy:
                             CheckBool(setting, _allowTemporaryPriorities);
                            break;

                        case SettingEnum.StorageCabinet_AllowPermanentPriorities:
                             CheckBool(setting, _allowPermanentPriorities);
                            break;

                        case SettingEnum.StorageCabinet_AllowRemovePriorities:
                             CheckBool(setting, _allowRemovePriorities);
                            break;

                        case SettingEnum.StorageCabinet_AllowMissingItems:
                            CheckBool(setting, _allowMissingItems);
                            break;

                        case SettingEnum.StorageCabinet_AllowNonConformance:
                             CheckBool(setting, _allowNonConformance);
                            break;

                        case SettingEnum.StorageCabinet_AllowSendMessage:
                             CheckBool(setting, _allowSendMessage);
                            break;

                        case SettingEnum.StorageCabinet_AllowImageandDocumentAssist:
                             CheckBool(setting, _allowImageandDocumentAssist);
                            break;

                        case SettingEnum.StorageCabinet_AllowPackExtraProcess:
                             CheckBool(setting, _allowPackExtraProcess);
                            break;

                        case SettingEnum.StorageCabinet_CheckTheatreStockGroup:
                             CheckBool(setting, _checkTheatreStockGroup);
                            break;

                        case SettingEnum.StorageCabinet_ConfirmRemovePackOnScan:
                             CheckBool(setting, _confirmRemovePackOnScan);
                            break;

                        case SettingEnum.StorageCabinet_ConfirmRemovePackOnSelect:
                             CheckBool(setting, _confirmRemovePackOnSelect);
                            break;

                        case SettingEnum.StorageCabinet_ExtraProcessFailLock:
                            CheckBool(setting, _extraProcessFailLock);
                            break;

                        case SettingEnum.StorageCabinet_ShowPacksInAreaGrid:
                            // ShowPacksInAreaGrid is the last mapped setting. A new
                            // storage-cabinet setting needs a case here, a case in the constructor
                            // and a property, or its edits are never written back.
                            CheckBool(setting, _showPacksInAreaGrid);
                            break;
                    }

                }
            }
            /// <summary>
            /// Gets the base model
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                // Returns the instance handed to the constructor, so the outer view model's
                // DispatchSaveRequest inspects and sends the objects that UpdateBaseModel
                // modified.
                get
                {
                    return _model;
                }
            }


            #region Properties

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _showPacksInAreaGrid;
            /// <summary>
            /// Every property below follows the same pattern: it changes its field and raises
            /// PropertyChanged only when the new value differs, so setting the same value twice
            /// notifies once.
            /// </summary>
            public bool ShowPacksInAreaGrid
            {
                get
                {
                    return this._showPacksInAreaGrid;
                }
                set
                {
                    if (this._showPacksInAreaGrid != value)
                    {
                        this._showPacksInAreaGrid = value;
                        this.RaisePropertyChanged(() => this.ShowPacksInAreaGrid);
                    }
                }
            }
            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowLocateRecords;
            /// <summary>
            /// Read and written for the StorageCabinet_AllowLocateRecords setting, by the
            /// constructor and by UpdateBaseModel.
            /// </summary>
            public bool StorageCabinetAllowLocateRecords
            {
                get
                {
                    return this._allowLocateRecords;
                }
                set
                {
                    if (this._allowLocateRecords != value)
                    {
                        this._allowLocateRecords = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowLocateRecords);
                    }
                }
            }
            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowLockSetsItems;
            public bool StorageCabinetAllowLockSetsItems
            {
                get
                {
                    return this._allowLockSetsItems;
                }
                set
                {
                    if (this._allowLockSetsItems != value)
                    {
                        this._allowLockSetsItems = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowLockSetsItems);
                    }
                }
            }
            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowUnlockSetsItems;
            public bool StorageCabinetAllowUnlockSetsItems
            {
                get
                {
                    return this._allowUnlockSetsItems;
                }
                set
                {
                    if (this._allowUnlockSetsItems != value)
                    {
                        this._allowUnlockSetsItems = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowUnlockSetsItems);
                    }
                }
            }
            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowTemporaryPriorities;
            public bool StorageCabinetAllowTemporaryPriorities
            {
                get
                {
                    return this._allowTemporaryPriorities;
                }
                set
                {
                    if (this._allowTemporaryPriorities != value)
                    {
                        this._allowTemporaryPriorities = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowTemporaryPriorities);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowPermanentPriorities;
            public bool StorageCabinetAllowPermanentPriorities
            {
                get
                {
                    return this._allowPermanentPriorities;
                }
                set
                {
                    if (this._allowPermanentPriorities != value)
                    {
                        this._allowPermanentPriorities = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowPermanentPriorities);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowRemovePriorities;
            public bool StorageCabinetAllowRemovePriorities
            {
                get
                {
                    return this._allowRemovePriorities;
                }
                set
                {
                    if (this._allowRemovePriorities != value)
                    {
                        this._allowRemovePriorities = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowRemovePriorities);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowMissingItems;
            public bool StorageCabinetAllowMissingItems
            {
                get
                {
                    return this._allowMissingItems;
                }
                set
                {
                    if (this._allowMissingItems != value)
                    {
                        this._allowMissingItems = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowMissingItems);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowNonConformance;
            public bool StorageCabinetAllowNonConformance
            {
                get
                {
                    return this._allowNonConformance;
                }
                set
                {
                    if (this._allowNonConformance != value)
                    {
                        this._allowNonConformance = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowNonConformance);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowSendMessage;
            public bool StorageCabinetAllowSendMessage
            {
                get
                {
                    return this._allowSendMessage;
                }
                set
                {
                    if (this._allowSendMessage != value)
                    {
                        this._allowSendMessage = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowSendMessage);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowImageandDocumentAssist;
            public bool StorageCabinetAllowImageandDocumentAssist
            {
                get
                {
                    return this._allowImageandDocumentAssist;
                }
                set
                {
                    if (this._allowImageandDocumentAssist != value)
                    {
                        this._allowImageandDocumentAssist= value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowImageandDocumentAssist);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _checkTheatreStockGroup;
            /// <summary>
            /// This property is backed by _allowPackExtraProcess, which is declared after it. The
            /// field declared just above is the one read by StorageCabinetCheckTheatreStockGroup.
            /// </summary>
            public bool StorageCabinetAllowPackExtraProcess
            {
                get
                {
                    return this._allowPackExtraProcess;
                }
                set
                {
                    if (this._allowPackExtraProcess != value)
                    {
                        this._allowPackExtraProcess = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetAllowPackExtraProcess);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _allowPackExtraProcess;
            /// <summary>
            /// This property is backed by _checkTheatreStockGroup, declared before the previous
            /// property. The field declared just above belongs to
            /// StorageCabinetAllowPackExtraProcess.
            /// </summary>
            public bool StorageCabinetCheckTheatreStockGroup
            {
                get
                {
                    return this._checkTheatreStockGroup;
                }
                set
                {
                    if (this._checkTheatreStockGroup != value)
                    {
                        this._checkTheatreStockGroup = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetCheckTheatreStockGroup);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _confirmRemovePackOnScan;
            public bool StorageCabinetConfirmRemovePackOnScan
            {
                get
                {
                    return this._confirmRemovePackOnScan;
                }
                set
                {
                    if (this._confirmRemovePackOnScan != value)
                    {
                        this._confirmRemovePackOnScan = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetConfirmRemovePackOnScan);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _confirmRemovePackOnSelect;
            public bool StorageCabinetConfirmRemovePackOnSelect
            {
                get
                {
                    return this._confirmRemovePackOnSelect;
                }
                set
                {
                    if (this._confirmRemovePackOnSelect != value)
                    {
                        this._confirmRemovePackOnSelect = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetConfirmRemovePackOnSelect);
                    }
                }
            }

            /// <summary>
            /// Gets and sets the value of the property
            /// </summary>
            private bool _extraProcessFailLock;
            public bool StorageCabinetExtraProcessFailLock
            {
                get
                {
                    return this._extraProcessFailLock;
                }
                set
                {
                    if (this._extraProcessFailLock != value)
                    {
                        this._extraProcessFailLock = value;
                        this.RaisePropertyChanged(() => this.StorageCabinetExtraProcessFailLock);
                    }
                }
            }


            #endregion Properties


            #region Public Methods

            #region Object Overrides

            /// <summary>
            /// Equality depends only on the wrapped model's Id, not on the current UI values. Two
            /// wrappers for the same settings record compare equal even if their toggles differ.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is SettingsViewModel)
                {
                    // The cast is safe because the type check above has passed. A null obj fails
                    // the is test and falls through to false.
                    return this._model.Id.Equals(((SettingsViewModel)obj)._model.Id);
                }

                return false;
            }

            /// <summary>
            /// Uses the same Id as Equals, so equal wrappers always produce equal hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                return this._model.Id.GetHashCode();
            }

            #endregion Object Overrides

            #endregion Public Methods
            #region Private Methods

            /// <summary>
            /// Update the setting if needed, for int, number
            /// </summary>
            /// <param name="setting"></param>
            /// <param name="value"></param>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                // Uses the same compare-then-flag rule as CheckBool, applied to NumberValue.
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Update the setting if needed, for string
            /// </summary>
            /// <param name="setting"></param>
            /// <param name="value"></param>
            private void CheckString(SettingDTO setting, string value)
            {
                // The string comparison is ordinal and case-sensitive, so "A" and "a" count as
                // different, and null against an empty string also counts as a change.
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Update the setting if needed, for bool
            /// </summary>
            /// <param name="setting"></param>
            /// <param name="value"></param>
            private void CheckBool(SettingDTO setting, bool value)
            {
                // If the stored value already equals the UI value, nothing is touched and
                // IsChanged keeps whatever it had. It is never reset to false here. A null stored
                // value never equals a bool, so it is always overwritten and flagged.
                if (setting.BooleanValue != value)
                {
                    // For example, a stored value of true with the checkbox cleared becomes false
                    // with IsChanged true, and DispatchSaveRequest will then send the model.
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Update the setting if needed, for datetime
            /// </summary>
            /// <param name="setting"></param>
            /// <param name="value"></param>
            private void CheckDate(SettingDTO setting, DateTime value)
            {
                // DateTime equality compares ticks only, so any difference down to a single tick
                // counts as a change, while values differing only in Kind count as equal.
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }


            #endregion Private Methods

            #region Members


            /// <summary>
            /// Set only in the constructor and never reassigned. It is the shared DTO whose
            /// Settings this wrapper reads from and writes to.
            /// </summary>
            private SiteSettingsUpdateDTO _model;


            #endregion Members
        }

    }
}
