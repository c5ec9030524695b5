#region -- Imports --

using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;

using Microsoft.Practices.Prism.Commands;

#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// View Model for Pack.
    /// </summary>
    #region -- Class --
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// Gets/Sets the Secondary Sterile Method.
        /// </summary>
        public Guid? SecondarySterileMethodId
        {
            get { return this.Model.SecondarySterileMethodId; }
            set
            {
                // Every setter compares before it writes. Rebinding the same value then raises no
                // notice and cannot trigger dependent logic again.
                if ( this.Model.SecondarySterileMethodId != value )
                {
                    this.Model.SecondarySterileMethodId = value;
                    RaisePropertyChanged( () => this.SecondarySterileMethodId );
                }
            }
        }

        /// <summary>
        /// Allowing a secondary sterile method is held in a view-model field, not in the model.
        /// Turning it off also clears any chosen method, so a disallowed method is never kept.
        /// </summary>
        public bool IsSecondarySterileMethodAllowed
        {
            get { return _isSecondarySterileMethodAllowed; }
            set
            {
                if ( _isSecondarySterileMethodAllowed != value )
                {
                    _isSecondarySterileMethodAllowed = value;
                    RaisePropertyChanged( () => this.IsSecondarySterileMethodAllowed );
                    // The clear runs only after the allowed change has been raised, and only when
                    // it goes to false. Turning it back on does not restore the earlier method.
                    if ( ( _isSecondarySterileMethodAllowed == false ) && ( SecondarySterileMethodId != null ) )
                    {
                        // This goes through the property rather than the model so that
                        // SecondarySterileMethodId raises its own change notice for bound
                        // controls.
                        SecondarySterileMethodId = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Temp.
        /// </summary>
        public int? Temp
        {
            get { return this.Model.Temp; }
            set
            {
                if (this.Model.Temp != value)
                {
                    this.Model.Temp = value;
                    RaisePropertyChanged(() => this.Temp);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Machine Wash Method.
        /// </summary>
        public Guid? PackMachineWashMethodId
        {
            get { return this.Model.PackMachineWashMethodId; }
            set
            {
                if (this.Model.PackMachineWashMethodId != value)
                {
                    this.Model.PackMachineWashMethodId = value;
                    RaisePropertyChanged(() => this.PackMachineWashMethodId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Manual Wash Method.
        /// </summary>
        public Guid? PackManualWashMethodId
        {
            get { return this.Model.PackManualWashMethodId; }
            set
            {
                if (this.Model.PackManualWashMethodId != value)
                {
                    this.Model.PackManualWashMethodId = value;
                    RaisePropertyChanged(() => this.PackManualWashMethodId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Ultrasonic Wash Method.
        /// </summary>
        public Guid? PackUltrasonicWashMethodId
        {
            get { return this.Model.PackUltrasonicWashMethodId; }
            set
            {
                if (this.Model.PackUltrasonicWashMethodId != value)
                {
                    this.Model.PackUltrasonicWashMethodId = value;
                    RaisePropertyChanged(() => this.PackUltrasonicWashMethodId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Washer Program.
        /// </summary>
        public Guid? PackWasherProgramTypeId
        {
            get { return this.Model.PackWasherProgramTypeId; }
            set
            {
                if (this.Model.PackWasherProgramTypeId != value)
                {
                    this.Model.PackWasherProgramTypeId = value;
                    RaisePropertyChanged(() => this.PackWasherProgramTypeId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Autoclave Program.
        /// </summary>
        public Guid? PackAutoclaveProgramTypeId
        {
            get { return this.Model.PackAutoclaveProgramTypeId; }
            set
            {
                if (this.Model.PackAutoclaveProgramTypeId != value)
                {
                    this.Model.PackAutoclaveProgramTypeId = value;
                    RaisePropertyChanged(() => this.PackAutoclaveProgramTypeId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Autoclave Optional after vac pack in Autoclave Tray.
        /// </summary>
        public bool? AutoclaveOptionalAfterVacPack
        {
            // This is a three-state value, so null, false and true are stored separately and
            // compared with lifted equality.
            get { return this.Model.AutoclaveOptionalAfterVacPack; }
            set
            {
                if (this.Model.AutoclaveOptionalAfterVacPack != value)
                {
                    this.Model.AutoclaveOptionalAfterVacPack = value;
                    RaisePropertyChanged(() => this.AutoclaveOptionalAfterVacPack);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the IsTrackable.
        /// </summary>
        public bool IsTrackable
        {
            get { return this.Model.IsTrackable; }
            set
            {
                if (this.Model.IsTrackable != value)
                {
                    // The model is not written here. Any real change is passed to
                    // ValidateIsTrackable, and that call decides whether the value is applied and
                    // raised.
                    ValidateIsTrackable(value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the IsTemplate.
        /// </summary>
        public bool IsTemplate
        {
            get { return this.Model.IsTemplate; }
            set
            {
                if (this.Model.IsTemplate != value)
                {
                    // As with IsTrackable, a changed value is passed to ValidateIsTemplate instead
                    // of being assigned directly.
                    ValidateIsTemplate(value);
                }
            }
        }

        /// <summary>
        /// This is derived from IsTemplate and has no setter or change notice of its own in these
        /// properties.
        /// </summary>
        public bool IsNotTemplate
        {
            get { return !this.IsTemplate; }                      
        }

        /// <summary>
        /// Must the pack contents  be checked after washing?
        /// </summary>
        /// <remarks>
        /// This property is set to true by default in the data base, so we can skip checks, but in all practicality they should pretty much always be set to true.
        /// </remarks>
        /// <value><c>true</c> if [is washing to be checked for clean]; otherwise, <c>false</c>.</value>
        public bool MustSetCheckWashArea
        {
            get { return this.Model.MustSetCheckWashArea; }
            set
            {
                if (this.Model.MustSetCheckWashArea != value)
                {
                    this.Model.MustSetCheckWashArea = value;
                    RaisePropertyChanged(() => this.MustSetCheckWashArea);
                }
            }
        }

        /// <summary>
        /// Must the pack contents  be inspected after washing?
        /// </summary>
        /// <remarks>
        /// This property is set to true by default in the data base, so we can skip checks, but in all practicality they should pretty much always be set to true.
        /// </remarks>
        /// <value><c>true</c> if [is washing checked to be visuallly inspected].</value>
        public bool? MustInspectWashArea
        {
            // This can be null even though the database default is true. Null means the model
            // carries no value, and the setter stores it unchanged.
            get { return this.Model.MustInspectWashArea; }
            set
            {
                if (this.Model.MustInspectWashArea != value)
                {
                    this.Model.MustInspectWashArea = value;
                    RaisePropertyChanged(() => this.MustInspectWashArea);
                }
            }
        }

        /// <summary>
        /// Are the pack contents to be checked after packing?
        /// </summary>
        /// <value><c>true</c> if [is packing checked to be visuallly inspected]; otherwise, <c>false</c>.</value>
        public bool? MustInspectIAP
        {
            get { return this.Model.MustInspectIAP; }
            set
            {
                if (this.Model.MustInspectIAP != value)
                {
                    this.Model.MustInspectIAP = value;
                    RaisePropertyChanged(() => this.MustInspectIAP);
                }
            }
        }

        /// <summary>
        /// Skip packing check.
        /// </summary>
        /// <value><c>true</c> if [packing verification is to be skipped];</value>
        public bool? IsPackingSkipped
        {
            get { return this.Model.IsPackingSkipped; }
            set
            {
                if (this.Model.IsPackingSkipped != value)
                {
                    this.Model.IsPackingSkipped = value;
                    RaisePropertyChanged(() => this.IsPackingSkipped);
                    // MustInspectIAP is raised as well because its bound state is read again when
                    // packing is skipped or restored, even though its own value does not change.
                    RaisePropertyChanged(() => this.MustInspectIAP);
                }
            }
        }

        /// <summary>
        /// Gets the label text for marking the pack's medical device registration body.
        /// </summary>
        public string RegistrationBodyLabelText
        {
            // The label is built on every read. For example, a field value "CE" gives "Print CE
            // Marking". A null field gives "Print  Marking", because string concatenation treats
            // null as empty.
            get { return "Print " + _registrationBodyLabelText + " Marking"; }
        }

        /// <summary>
        /// Do mark the pack's medical device registration body?
        /// </summary>
        /// <value><c>true</c> if  medical device registration body can be marked.; otherwise, <c>false</c>.</value>
        public bool? IsCEMarkPrinted
        {
            get { return this.Model.IsCEMarkPrinted; }
            set
            {
                if (this.Model.IsCEMarkPrinted != value)
                {
                    this.Model.IsCEMarkPrinted = value;
                    RaisePropertyChanged(() => this.IsCEMarkPrinted);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Single Use Pack logic.
        /// </summary>
        public bool? IsSingleUsePrinted
        {
            get { return this.Model.IsSingleUsePrinted; }
            set
            {
                if (this.Model.IsSingleUsePrinted != value)
                {
                    this.Model.IsSingleUsePrinted = value;
                    RaisePropertyChanged(() => this.IsSingleUsePrinted);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [pack has Patient ID].
        /// </summary>
        /// <value><c>true</c> if [pack has patient ID]; otherwise, <c>false</c>.</value>
        public bool? IsPatientIdRequired
        {
            get { return this.Model.IsPatientIdRequired; }
            set
            {
                if (this.Model.IsPatientIdRequired != value)
                {
                    this.Model.IsPatientIdRequired = value;
                    RaisePropertyChanged(() => this.IsPatientIdRequired);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the versioning required on contents Change.
        /// </summary>
        public bool IsVersioningContentsChange
        {
            get { return _isVersioningContentsChange; }
            set
            {
                if (_isVersioningContentsChange != value)
                {
                    _isVersioningContentsChange = value;
                    // The model keeps a single flag built from two checkboxes. Versioning is
                    // required only when "any property" is on and "contents change" is off. For
                    // example, any=true and contents=false gives true, while any=true and
                    // contents=true gives false.
                    this.Model.IsVersioningRequired = _isVersioningAnyProperty && !_isVersioningContentsChange;
                    RaisePropertyChanged(() => this.IsVersioningContentsChange);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the versioning required on Any Property Change.
        /// </summary>
        public bool IsVersioningAnyProperty
        {
            get { return _isVersioningAnyProperty; }
            set
            {
                if (_isVersioningAnyProperty != value)
                {
                    _isVersioningAnyProperty = value;
                    // This is the same rule as in IsVersioningContentsChange. Both setters must
                    // recompute it from both fields, or the model flag would go stale when only
                    // one checkbox changes.
                    this.Model.IsVersioningRequired = _isVersioningAnyProperty && !_isVersioningContentsChange;
                    RaisePropertyChanged(() => this.IsVersioningAnyProperty);
                }
            }
        }

        /// <summary>
        /// Validity of a wrapped instance of the pack, in days.
        /// </summary>
        /// <value>The expires for.</value>
        public int? ShelfLifeOverride
        {
            // The value is in days, and null is kept as is; no range is enforced in this setter.
            get { return this.Model.ShelfLifeOverride; }
            set
            {
                if (this.Model.ShelfLifeOverride != value)
                {
                    this.Model.ShelfLifeOverride = value;
                    RaisePropertyChanged(() => this.ShelfLifeOverride);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Operations Theatre Item Group.
        /// </summary>
        public Guid? TheatreItemGroupId
        {
            get { return this.Model.TheatreItemGroupId; }
            set
            {
                if (this.Model.TheatreItemGroupId != value)
                {
                    this.Model.TheatreItemGroupId = value;
                    RaisePropertyChanged(() => this.TheatreItemGroupId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets "Valve" registration flag.
        /// </summary>
        public bool? IsRecordValve
        {
            get { return this.Model.IsRecordValve; }
            set
            {
                if (this.Model.IsRecordValve != value)
                {
                    this.Model.IsRecordValve = value;
                    RaisePropertyChanged(() => this.IsRecordValve);
                }
            }
        }

        /// <summary>
        /// Gets/Sets "Leak" registration flag.
        /// </summary>
        public bool? IsRecordLeak
        {
            get { return this.Model.IsRecordLeak; }
            set
            {
                if (this.Model.IsRecordLeak != value)
                {
                    this.Model.IsRecordLeak = value;
                    RaisePropertyChanged(() => this.IsRecordLeak);
                }
            }
        }

        /// <summary>
        /// Gets/Sets "Inspected" registration flag.
        /// </summary>
        public bool? IsRecordInspection
        {
            get { return this.Model.IsRecordInspection; }
            set
            {
                if (this.Model.IsRecordInspection != value)
                {
                    this.Model.IsRecordInspection = value;
                    RaisePropertyChanged(() => this.IsRecordInspection);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of check lists needed to complete the IQF level of adding Pack contents
        /// </summary>
        public int? NoOfCheckLists
        {
            get { return this.Model.NoOfCheckLists; }
            set
            {
                // Counts are nullable and are passed to the model unchecked. Negative or null
                // values are not rejected here.
                if ( this.Model.NoOfCheckLists != value ) 
                {
                    this.Model.NoOfCheckLists = value;
                    RaisePropertyChanged( () => this.NoOfCheckLists );
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of Main labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfMainLabels
        {
            get { return this.Model.NoOfMainLabels; }
            set
            {
                if ( this.Model.NoOfMainLabels != value )
                {
                    this.Model.NoOfMainLabels = value;
                    // The notice here is raised through a lambda on the model member rather than
                    // on this property, like the other label counts below.
                    RaisePropertyChanged( () => this.Model.NoOfMainLabels );
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of Secondary labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfSecondaryLabels
        {
            get { return this.Model.NoOfSecondaryLabels; }
            set
            {
                if (this.Model.NoOfSecondaryLabels != value)
                {
                    this.Model.NoOfSecondaryLabels = value;
                    RaisePropertyChanged(() => this.Model.NoOfSecondaryLabels);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of Heavy labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfHeavyLabels
        {
            get { return this.Model.NoOfHeavyLabels; }
            set
            {
                if (this.Model.NoOfHeavyLabels != value)
                {
                    this.Model.NoOfHeavyLabels = value;
                    RaisePropertyChanged(() => this.Model.NoOfHeavyLabels);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of Priority labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfPriorityLabels
        {
            get { return this.Model.NoOfPriorityLabels; }
            set
            {
                if (this.Model.NoOfPriorityLabels != value)
                {
                    this.Model.NoOfPriorityLabels = value;
                    RaisePropertyChanged(() => this.Model.NoOfPriorityLabels);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of Missing Items labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfMissingItemsLabels
        {
            get { return this.Model.NoOfMissingItemsLabels; }
            set
            {
                if (this.Model.NoOfMissingItemsLabels != value)
                {
                    this.Model.NoOfMissingItemsLabels = value;
                    RaisePropertyChanged(() => this.Model.NoOfMissingItemsLabels);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of FreeFormat labels needed to complete the IQF level of transferring a box of items from the Washer into the Sterile Area
        /// </summary>
        public int? NoOfFreeFormatLabels
        {
            get { return this.Model.NoOfFreeFormatLabels; }
            set
            {
                if (this.Model.NoOfFreeFormatLabels != value)
                {
                    this.Model.NoOfFreeFormatLabels = value;
                    RaisePropertyChanged(() => this.Model.NoOfFreeFormatLabels);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the FreeFormatLabel text needed to append to a Free Format label.
        /// </summary>
        public string FreeFormatLabel
        {
            get { return this.Model.FreeFormatLabel; }
            set
            {
                // This is an ordinal string comparison, so a change that differs only in case
                // still counts as a change and is raised.
                if (this.Model.FreeFormatLabel != value)
                {
                    this.Model.FreeFormatLabel = value;
                    RaisePropertyChanged(() => this.FreeFormatLabel);
                }
            }
        }

        /// <summary>
        /// Gets/Sets The flag, whether the label Pack contents flyer inside the tray.
        /// </summary>
        public bool? PrintTrayFlyer
        {
            get { return this.Model.PrintTrayFlyer; }
            set
            {
                if (this.Model.PrintTrayFlyer != value)
                {
                    this.Model.PrintTrayFlyer = value;
                    RaisePropertyChanged(() => this.PrintTrayFlyer);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Whether to print the Heavy Label for Packs exceeding HeavyWeight (as set in System Behaviors) after the washing stage
        /// </summary>
        public bool PrintHeavyLabel
        {
            get { return this.Model.PrintHeavyLabel; }
            set
            {
                if (this.Model.PrintHeavyLabel != value)
                {
                    this.Model.PrintHeavyLabel = value;
                    RaisePropertyChanged(() => this.PrintHeavyLabel);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement days.
        /// </summary>
        public int? SLADays
        {
            get { return _SLADays; }
            set
            {
                if (_SLADays != value)
                {
                    _SLADays = value;
                    RaisePropertyChanged(() => this.SLADays);
                    // SLADays and SLAHours are kept in view-model fields, and only their combined
                    // period is stored on the model. The field is assigned first so that the
                    // conversion sees the new days together with the current hours.
                    this.Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
                    // A null or zero agreement period leaves no room for a priority period, so the
                    // priority parts are reset to 0. They are set through their properties so that
                    // SLAPriorityPeriod on the model is recomputed and the change is raised.
                    if (this.Model.SLAPeriod == null || this.Model.SLAPeriod == 0)
                    {
                        SLAPriorityDays = 0;
                        SLAPriorityHours = 0;
                    }
                    // EnablePrioritySLA depends on the period just recomputed. It is raised on
                    // every change, even when the period stays non-zero.
                    RaisePropertyChanged( () => this.EnablePrioritySLA );
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement hours.
        /// </summary>
        public int? SLAHours
        {
            get { return _SLAHours; }
            set
            {
                if (_SLAHours != value)
                {
                    _SLAHours = value;
                    RaisePropertyChanged(() => this.SLAHours);
                    // This mirrors SLADays. The new hours are combined with the current days, and
                    // a null or zero total resets the priority days and hours to 0.
                    this.Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
                    if (this.Model.SLAPeriod == null || this.Model.SLAPeriod == 0)
                    {
                        SLAPriorityDays = 0;
                        SLAPriorityHours = 0;
                    }
                    // This is raised after any priority reset, so bindings read the state that
                    // follows the reset.
                    RaisePropertyChanged( () => this.EnablePrioritySLA );
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement Priority days.
        /// </summary>
        public int? SLAPriorityDays
        {
            get { return _SLAPriorityDays; }
            set
            {
                if (_SLAPriorityDays != value)
                {
                    _SLAPriorityDays = value;
                    RaisePropertyChanged(() => this.SLAPriorityDays);
                    // The priority period is rebuilt from both priority fields each time either
                    // one changes. A change to one part always uses the other part's current
                    // value.
                    this.Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement Priority hours.
        /// </summary>
        public int? SLAPriorityHours
        {
            get { return _SLAPriorityHours; }
            set
            {
                if (_SLAPriorityHours != value)
                {
                    _SLAPriorityHours = value;
                    // The model is updated here before the change notice, while SLAPriorityDays
                    // raises first. Both end with the model in step with the fields.
                    this.Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);
                    RaisePropertyChanged(() => this.SLAPriorityHours);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement breach time.
        /// </summary>
        public int? SLABreachTime
        {
            get { return this.Model.SLABreachTime; }
            set
            {
                if (this.Model.SLABreachTime != value)
                {
                    this.Model.SLABreachTime = value;
                    RaisePropertyChanged(() => this.SLABreachTime);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Service Level Agreement Sets the Priority.
        /// </summary>
        public bool? SLASetPriority
        {
            get { return this.Model.SLASetPriority; }
            set
            {
                if (this.Model.SLASetPriority != value)
                {
                    this.Model.SLASetPriority = value;
                    RaisePropertyChanged(() => this.SLASetPriority);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Site location.
        /// </summary>
        public Guid SiteLocationId
        {
            // SiteLocationId is not nullable. An empty Guid is stored like any other value.
            get { return this.Model.SiteLocationId; }
            set
            {
                if (this.Model.SiteLocationId != value)
                {
                    this.Model.SiteLocationId = value;
                    RaisePropertyChanged(() => this.SiteLocationId);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the UDI version No.
        /// </summary>
        public int? BasedOnVersionNo
        {
            // This is the only writable member among the version and tracking fields. The members
            // that follow are read-only views of the model.
            get { return this.Model.BasedOnVersionNo; }
            set
            {
                if (this.Model.BasedOnVersionNo != value)
                {
                    this.Model.BasedOnVersionNo = value;
                    RaisePropertyChanged(() => this.BasedOnVersionNo);
                }
            }
        }

        /// <summary>
        /// Gets Unique Code.
        /// </summary>
        /// <value>The UDI.</value>
        public string UniqueCode
        {
            // These are read-only, so they raise no notices here. Bindings see new values only
            // when the whole model is replaced or refreshed.
            get { return this.Model.UniqueCode; }
        }

        /// <summary>
        /// Gets Packs Version No.
        /// </summary>
        /// <value>The VersionNo.</value>
        public int VersionNo
        {
            get { return this.Model.VersionNo; }
        }

        /// <summary>
        /// Gets whether the pack is locked.
        /// </summary>
        /// <value>The is locked.</value>
        public bool IsLocked
        {
            // IsLocked is shown but never checked by any of these setters. Edits made through
            // these properties do not consult it.
            get { return this.Model.IsLocked; }
        }

        /// <summary>
        /// Gets Pack Lot.
        /// </summary>
        /// <value>The Lot.</value>
        public int Lot
        {
            get { return this.Model.Lot; }
        }

        /// <summary>
        /// Gets last time the pack was scanned.
        /// </summary>
        public DateTime? LastScanned
        {
            get { return this.Model.LastScanned; }
        }
  
        /// <summary>
        /// Gets where the Pack is to be found
        /// </summary>
        public string Position
        {
            get { return this.Model.Position; }
        }

        /// <summary>
        /// Gets the creation date of the pack definition.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreationDate
        {
            get { return this.Model.CreationDate; }
        }

        /// <summary>
        /// Gets Packs Global Trade Item Number
        /// </summary>
        public string GTINCode
        {
            get { return this.Model.GTINCode; }
        }
    }
    #endregion 
}
