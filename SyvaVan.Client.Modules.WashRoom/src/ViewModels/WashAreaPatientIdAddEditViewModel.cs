/*
 * Drives a dialog for entering a patient ID. The ID is typed as one free-text field or, for the
 * 3-3-4 and ten-digit formats, as three split parts, with an optional second entry to confirm it.
 * Editing navigation reads the format, confirmation and mandatory settings, then replaces the
 * model with a blank one. Scanner input passes through the authorization service's modifier before
 * it is stored. Filling the last part of a group, or an auto-enter scan, moves focus onward or
 * calls Save. Save checks the server for a clashing record and prompts the user on a match, then
 * navigates back and publishes the result.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Exported under its interface for MEF; with KeepAlive false, Prism removes the view from its
    /// region once it is deactivated.
    /// </summary>
    [Export(typeof(IWashAreaPatientIdAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaPatientIdAddEditViewModel : AddEditChildViewModel<PatientIdDTO>, IWashAreaPatientIdAddEditViewModel
    {
        #region - Member Variables -
        /// <summary>
        /// Set only by SetNHSFormat from the configured format; true selects the three-part 3-3-4
        /// entry.
        /// </summary>
        private bool _NHSFormat;
        /// <summary>
        /// Read from the ConfirmPatientID setting during editing navigation; when true, completing
        /// the patient ID moves focus to the confirmation input instead of saving.
        /// </summary>
        private bool _confirmID;
        /// <summary>
        /// Focus flags exposed with change notification; the setters below set them to true to
        /// advance between parts as each one fills up.
        /// </summary>
        private bool _isPatient2Focused;
        private bool _isPatient3Focused;
        private bool _isConfirmNHSFocused;
        private bool _isConfirm1Focused;
        private bool _isConfirm2Focused;
        private bool _isConfirm3Focused;
        private bool _isConfirmFocused;
        private string _uniqueCode;
        private string _description;
        private PatientIdFormatEnum _patientIdFormat;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _patientIdEnterCommand;
        private DelegateCommand _confirmIdEnterCommand;
        private bool _isPatientIdMandatory;
        #endregion

        #region - Constructors -
        [ImportingConstructor]
        public WashAreaPatientIdAddEditViewModel(ISettingsService settingsService)
        {
            // The validator is built from the injected settings service for the Theatre module and
            // handed to the base class.
            this.Validator = new PatientIdValidator(settingsService, ModuleEnum.Theatre);

            // Each command wraps a private action and has no can-execute check, so all three are
            // always enabled.
            this._cancelCommand = new DelegateCommand(Cancel);
            this._patientIdEnterCommand = new DelegateCommand(PatientIdAction);
            this._confirmIdEnterCommand = new DelegateCommand(ConfirmIdAction);
        }
        #endregion

        #region - Commands -
        public ICommand CancelCommand { get { return this._cancelCommand; } }
        public ICommand PatientIdEnterCommand { get { return this._patientIdEnterCommand; } }
        public ICommand ConfirmIdEnterCommand { get { return this._confirmIdEnterCommand; } }
        #endregion

        #region - Public Properties - 
        public string UniqueCode
        {
            get
            {
                return this._uniqueCode;
            }
            set
            {
                if (this._uniqueCode != value)
                {
                    this._uniqueCode = value;
                    this.RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description != value)
                {
                    this._description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }
        /// <summary>
        /// Has no field of its own; the PatientIdNotAvailable setter raises its change as well.
        /// </summary>
        public bool PatientIdAvailable
        {
            get { return !this.PatientIdNotAvailable; }
        }

        public bool PatientIdNotAvailable
        {
            get
            {
                return this.Model.IsPatientIdNotAvailable;
            }
            set
            {
                if (this.Model.IsPatientIdNotAvailable != value)
                {
                    // The model flag is written before ClearEverything runs; clearing the flag
                    // again does not restore the discarded values.
                    this.Model.IsPatientIdNotAvailable = value;
                    if (this.Model.IsPatientIdNotAvailable)
                    {
                        this.ClearEverything();
                    }
                   
                    this.RaisePropertyChanged(() => this.PatientIdNotAvailable);
                    // Both are raised because PatientIdAvailable is derived from the same model
                    // flag.
                    this.RaisePropertyChanged(() => this.PatientIdAvailable);
                }

            }
        }

        public string PatientIdField
        {
            get
            {
                return this.Model.PatientIdField;
            }
            set
            {
                if (this.Model.PatientIdField != value)
                {
                    // Only the modifier's Code is stored, so the bound text can differ from what
                    // was typed or scanned. IsAutoEnter then runs PatientIdAction as if Enter had
                    // been pressed.
                    ScanValueModifierResult res = this.AuthorizationService.ScanValueApplyModifier(value);

                    this.Model.PatientIdField = res.Code;
                    this.RaisePropertyChanged(() => this.PatientIdField);

                    if (res.IsAutoEnter)
                    {
                        this.PatientIdEnterCommand.Execute(null);
                    }
                }
            }
        }

        public string PatientIdField1
        {
            get
            {
                return this.Model.PatientIdField1;
            }
            set
            {
                if (this.Model.PatientIdField1 != value)
                {
                    // The modified code takes one of three branches by length. Exactly 10 fills
                    // all three parts; under 4 is stored here, with focus moving on at 3; anything
                    // else is split. For example, with the modifier leaving text unchanged,
                    // "1234567" stores "123" here and "4567" in PatientIdField2.
                    string res = this.AuthorizationService.ScanValueApplyModifier(value).Code;

                    if (res.Length == 10)
                    {
                        this.SplitNHSInputString(res);
                    }
                    else if (res.Length < 4)
                    {
                        this.Model.PatientIdField1 = res;
                        this.RaisePropertyChanged(() => this.PatientIdField1);
                        // The incoming value's length, not the modified code's, decides whether
                        // focus moves to the second part.
                        if (value.Length == 3)
                        {
                            this.IsPatient2Focused = true;
                        }
                    }
                    else
                    {
                        // Assigning through the property re-runs this setter on the first three
                        // characters, so the modifier is applied again. The under-4 branch then
                        // stores them and may set IsPatient2Focused. The rest, however long, goes
                        // to PatientIdField2, which only strips whitespace. For example, 12
                        // characters leave 9 there.
                        this.PatientIdField1 = res.Substring(0, 3);
                        this.RaisePropertyChanged(() => this.PatientIdField1);
                        this.PatientIdField2 = res.Substring(3, (res.Length - 3));
                    }
                }
            }
        }

        public string PatientIdField2
        {
            get
            {
                return this.Model.PatientIdField2;
            }
            set
            {
                if (this.Model.PatientIdField2 != value)
                {
                    // Remove any spaces entered 
                    string res = this.RemoveSpaces(value);

                    this.Model.PatientIdField2 = res;
                    this.RaisePropertyChanged(() => this.PatientIdField2);
                    // Exactly three characters completes the middle part. Longer input, such as
                    // the remainder passed from PatientIdField1, stays here without moving focus.
                    if (res.Length == 3)
                    {
                        this.IsPatient3Focused = true;
                    }
                }
            }
        }

        public string PatientIdField3
        {
            get
            {
                return this.Model.PatientIdField3;
            }
            set
            {
                if (this.Model.PatientIdField3 != value)
                {
                    string res = this.RemoveSpaces(value);
                    this.Model.PatientIdField3 = res;
                    this.RaisePropertyChanged(() => this.PatientIdField3);

                    // Four characters completes the ID. With confirmation on, focus goes to the
                    // first confirmation part; otherwise Save runs at once, so typing the last
                    // digit submits.
                    if (res.Length == 4)
                    {
                        if (this._confirmID)
                        {
                            IsConfirm1Focused = true;
                        }
                        else
                        {
                            this.SaveCommand.Execute(null);
                        }

                    }
                }
            }
        }

        public string ConfirmIdField
        {
            get
            {
                return this.Model.ConfirmIdField;
            }
            set
            {
                if (this.Model.ConfirmIdField != value)
                {
                    // Same handling as PatientIdField. An auto-enter scan here goes to
                    // ConfirmIdAction, which saves.
                    ScanValueModifierResult res = this.AuthorizationService.ScanValueApplyModifier(value);

                    this.Model.ConfirmIdField = res.Code;
                    this.RaisePropertyChanged(() => this.ConfirmIdField);

                    if (res.IsAutoEnter)
                    {
                        this.ConfirmIdEnterCommand.Execute(null);
                    }
                }
            }
        }

        public string ConfirmIdField1
        {
            get
            {
                return this.Model.ConfirmIdField1;
            }
            set
            {
                if (this.Model.ConfirmIdField1 != value)
                {
                    string res = this.AuthorizationService.ScanValueApplyModifier(value).Code;

                    // Unlike PatientIdField1, no branch splits 4 to 9 characters. Any length other
                    // than 10 is stored whole, and focus moves on only when the modified code has
                    // exactly three characters.
                    if (res.Length == 10)
                    {
                        this.SplitNHSConfirmString(res);
                    }
                    else
                    {
                        this.Model.ConfirmIdField1 = res;
                        this.RaisePropertyChanged(() => this.ConfirmIdField1);
                        if (res.Length == 3)
                        {
                            this.IsConfirm2Focused = true;
                        }
                    }
                }
            }
        }

        public string ConfirmIdField2
        {
            get
            {
                return this.Model.ConfirmIdField2;
            }
            set
            {
                if (this.Model.ConfirmIdField2 != value)
                {
                    // Remove any spaces entered 
                    string res = this.RemoveSpaces(value);

                    this.Model.ConfirmIdField2 = res;
                    this.RaisePropertyChanged(() => this.ConfirmIdField2);
                    if (res.Length == 3)
                    {
                        this.IsConfirm3Focused = true;
                    }
                }
            }
        }

        public string ConfirmIdField3
        {
            get
            {
                return this.Model.ConfirmIdField3;
            }
            set
            {
                if (this.Model.ConfirmIdField3 != value)
                {
                    // Remove any spaces entered 
                    string res = this.RemoveSpaces(value);

                    this.Model.ConfirmIdField3 = res;
                    this.RaisePropertyChanged(() => this.ConfirmIdField3);

                    // Four characters in the last confirmation part calls Save directly, whatever
                    // the settings.
                    if (res.Length == 4)
                    {
                        this.SaveCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// None of these format and confirmation flags raises a change notification. They reflect
        /// _NHSFormat and _confirmID as set during editing navigation.
        /// </summary>
        public bool IsNHSFormat
        {
            get { return this._NHSFormat; }
        }

        public bool IsNotNHSFormat
        {
            get { return !this._NHSFormat; }
        }

        public bool IsConfirmID
        {
            get { return this._confirmID; }
        }

        /// <summary>
        /// True only when confirmation and the split format are both on; IsConfirmIDAndNotNHSFormat
        /// covers confirmation with single-field entry.
        /// </summary>
        public bool IsConfirmIDAndNHSFormat
        {
            get
            {
                return this._confirmID && this._NHSFormat;
            }
        }

        public bool IsConfirmIDAndNotNHSFormat
        {
            get
            {
                return this._confirmID && !this._NHSFormat;
            }
        }

        public bool IsPatientIdMandatory
        {
            get
            {
                return this._isPatientIdMandatory;
            }
            set
            {
                if (this._isPatientIdMandatory != value)
                {
                    this._isPatientIdMandatory = value;
                  
                    this.RaisePropertyChanged(() => this.IsPatientIdMandatory);
                }
            }
        }

        public bool IsConfirmFocused
        {
            get
            {
                return this._isConfirmFocused;
            }
            set
            {
                // Setters notify only on a real change. This class only ever sets the focus flags
                // to true, so a second request for the same field raises nothing unless the flag
                // has been set back to false elsewhere.
                if (this._isConfirmFocused != value)
                {
                    this._isConfirmFocused = value;
                    this.RaisePropertyChanged(() => this.IsConfirmFocused);
                }
            }
        }
        public bool IsPatient2Focused
        {
            get
            {
                return this._isPatient2Focused;
            }
            set
            {
                if (this._isPatient2Focused != value)
                {
                    this._isPatient2Focused = value;
                    this.RaisePropertyChanged(() => this.IsPatient2Focused);
                }
            }
        }
        public bool IsPatient3Focused
        {
            get
            {
                return this._isPatient3Focused;
            }
            set
            {
                if (this._isPatient3Focused != value)
                {
                    this._isPatient3Focused = value;
                    this.RaisePropertyChanged(() => this.IsPatient3Focused);
                }
            }
        }

        public bool IsConfirmNHSFocused
        {
            get
            {
                return this._isConfirmNHSFocused;
            }
            set
            {
                if (this._isConfirmNHSFocused != value)
                {
                    this._isConfirmNHSFocused = value;
                    this.RaisePropertyChanged(() => this.IsConfirmNHSFocused);
                }
            }
        }
        public bool IsConfirm1Focused
        {
            get
            {
                return this._isConfirm1Focused;
            }
            set
            {
                if (this._isConfirm1Focused != value)
                {
                    this._isConfirm1Focused = value;
                    // CanFocusNHSPassword runs after the field is updated, so it sees the new
                    // value.
                    this.CanFocusNHSPassword();
                    this.RaisePropertyChanged(() => this.IsConfirm1Focused);
                }
            }
        }
        public bool IsConfirm2Focused
        {
            get
            {
                return this._isConfirm2Focused;
            }
            set
            {
                if (this._isConfirm2Focused != value)
                {
                    this._isConfirm2Focused = value;
                    this.CanFocusNHSPassword();
                    this.RaisePropertyChanged(() => this.IsConfirm2Focused);
                }
            }
        }
        public bool IsConfirm3Focused
        {
            get
            {
                return this._isConfirm3Focused;
            }
            set
            {
                if (this._isConfirm3Focused != value)
                {
                    this._isConfirm3Focused = value;
                    this.CanFocusNHSPassword();
                    this.RaisePropertyChanged(() => this.IsConfirm3Focused);
                }
            }
        }
        #endregion

        #region - Actions -

        /// <summary>
        /// Handles Enter or an auto-enter scan on the single patient ID field. With confirmation
        /// on, focus moves to the single confirmation field; otherwise the entry is saved.
        /// </summary>
        private void PatientIdAction()
        {
            if (this._confirmID)
            {
                this.IsConfirmFocused = true;
            }
            else
            {
                this.SaveCommand.Execute(null);
            }
        }

        private void ConfirmIdAction()
        {
            this.SaveCommand.Execute(null);
        }

        /// <summary>
        /// Makes the same choice as PatientIdAction, but moves focus to the second split part.
        /// </summary>
        private void PatientId1Action()
        {
            if (this._confirmID)
            {
                this.IsPatient2Focused = true;
            }
            else
            {
                this.SaveCommand.Execute(null);
            }
        }

        /// <summary>
        /// Strips every run of whitespace, not just spaces; for example " 12 3\t" gives "123".
        /// Regex.Replace throws ArgumentNullException on null input.
        /// </summary>
        private string RemoveSpaces(string stringWithSpace)
        {
            return Regex.Replace(stringWithSpace, @"\s+", "");
        }

        /// <summary>
        /// Applies the scanner modifier, then overwrites the result's Code with its
        /// whitespace-stripped form and returns that same result object.
        /// </summary>
        private ScanValueModifierResult CheckForModifiedScanValue(string stringWithSpace)
        {
            ScanValueModifierResult sm = this.AuthorizationService.ScanValueApplyModifier(stringWithSpace);
            sm.Code = this.RemoveSpaces(sm.Code);
            return sm;
        }

        /// <summary>
        /// Needs at least ten characters or Substring throws; callers pass exactly ten. For
        /// example, "1234567890" gives "123", "456" and "7890". Writing the model directly bypasses
        /// the part setters, so their own focus moves and Save calls don't fire, and the decision
        /// below runs once.
        /// </summary>
        private void SplitNHSInputString(string inputString)
        {
            this.Model.PatientIdField1 = inputString.Substring(0, 3);
            this.Model.PatientIdField2 = inputString.Substring(3, 3);
            this.Model.PatientIdField3 = inputString.Substring(6, 4);

            RaisePropertyChanged(() => this.PatientIdField1);
            RaisePropertyChanged(() => this.PatientIdField2);
            RaisePropertyChanged(() => this.PatientIdField3);

            if (this._confirmID)
            {
                IsConfirm1Focused = true;
            }
            else
            {
                this.SaveCommand.Execute(null);
            }
            
        }

        /// <summary>
        /// Splits the confirmation the same way, then always saves, since no further input follows.
        /// </summary>
        private void SplitNHSConfirmString(string inputString)
        {
            this.Model.ConfirmIdField1 = inputString.Substring(0, 3);
            this.Model.ConfirmIdField2 = inputString.Substring(3, 3);
            this.Model.ConfirmIdField3 = inputString.Substring(6, 4);

            RaisePropertyChanged(() => this.ConfirmIdField1);
            RaisePropertyChanged(() => this.ConfirmIdField2);
            RaisePropertyChanged(() => this.ConfirmIdField3);

            this.SaveCommand.Execute(null);
        }
        //Some components are hidden in WPF that need checking to acces the NHS password
        private void CanFocusNHSPassword()
        {
            // True while any of the three confirmation parts has focus. For example, Confirm2 true
            // with the others false gives true.
            if (this.IsConfirm1Focused || this.IsConfirm2Focused || this.IsConfirm3Focused)
            {
                this.IsConfirmNHSFocused = true;
            }
            else
            {
                this.IsConfirmNHSFocused = false;
            }
        }

        private void SetNHSFormat()
        {
            
            // The 2-3-4 and nine-digit formats select single-field entry, while 3-3-4 and
            // ten-digit select split entry. Any other value leaves _NHSFormat as it was, which is
            // false on a new instance.
            switch (this._patientIdFormat)
            {
                case PatientIdFormatEnum.DD_DDD_DDDD:
                case PatientIdFormatEnum.DDDDDDDDD:
                    this._NHSFormat = false;
                    break;
                case PatientIdFormatEnum.DDD_DDD_DDDD:
                case PatientIdFormatEnum.DDDDDDDDDD:
                    this._NHSFormat = true;
                    break;
                default:
                    break;
            }
        }

        private void ClearEverything()
        {
            // Clears through the public setters, so each runs its modifier and whitespace handling
            // on an empty string. No length reaches 3, 4 or 10, so no length-based focus move or
            // save fires. IsPatientIdNotAvailable is left untouched.
            this.PatientIdField = string.Empty;
            this.PatientIdField1 = string.Empty;
            this.PatientIdField2 = string.Empty;
            this.PatientIdField3 = string.Empty;
            this.ConfirmIdField = string.Empty;
            this.ConfirmIdField1 = string.Empty;
            this.ConfirmIdField2 = string.Empty;
            this.ConfirmIdField3 = string.Empty;
        }


        private void Cancel()
        {
            // Publishes null on the same event OnSaved uses for the saved entity, so a null
            // payload marks a cancel. Here publishing comes before navigating back; OnSaved does
            // the reverse.
            this.EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Publish(null);
            base.GoBack();
        }
        #endregion

        /// <summary>
        /// Only defers to the base implementation.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        #region - Methods - 
        protected override void OnNavigateToViewForAdding()
        {
            // Adding is not supported; navigating to this view in add mode always throws.
            throw new SystemException("Add not valid");
        }

        protected override void CreateDefaultModel()
        {
            // A fresh model with the not-available flag cleared; every ID field starts at its
            // default.
            this.Model = new PatientIdDTO()
            {
                IsPatientIdNotAvailable = false
            };
        }

        protected override void OnNavigateToViewForEditing(PatientIdDTO child, Action callback)
        {
            // Enum.Parse is case-sensitive here and throws if the stored setting text does not
            // name a PatientIdFormatEnum member.
            this._patientIdFormat = (PatientIdFormatEnum)Enum.Parse(typeof(PatientIdFormatEnum), this.SettingService.GetStringSetting(SettingEnum.PatientIdFormat));
            this._confirmID = this.SettingService.GetBooleanSetting(SettingEnum.ConfirmPatientID);
            this.IsPatientIdMandatory = this.SettingService.GetBooleanSetting(SettingEnum.PatientIDMandatory);

            // Must follow the format read above, because it maps _patientIdFormat.
            this.SetNHSFormat();

            this.Title = "Enter Patient ID";
            // Only UniqueCode and Description come from the passed child. CreateDefaultModel runs
            // last and replaces the model, so the ID fields start empty on every edit.
            this.UniqueCode = child.UniqueCode;
            this.Description = child.Description;

            this.CreateDefaultModel();
        }
        #endregion

        #region - Data Access -

        public override void Save()
        {

            // When no patient ID is available, the base save runs without any server check.
            if (this.Model.IsPatientIdNotAvailable)
            {
                base.Save(true);
            }
            else
            {
                string scanCode = this.Model.PatientIdField;

                // The single field wins. The split parts are joined with hyphens only when it is
                // empty and the first part has text; for example "123", "456" and "7890" send
                // "123-456-7890". If both are empty, the single field's empty or null value is
                // sent as is.
                if (string.IsNullOrEmpty(this.Model.PatientIdField) && !string.IsNullOrEmpty(this.Model.PatientIdField1))
                {
                    scanCode = this.Model.PatientIdField1 + "-" + this.Model.PatientIdField2 + "-" + this.Model.PatientIdField3;
                }

                // The reply to this request is handled by OnCheckScanCode, which decides whether
                // to save, prompt or clear.
                base.DataService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest()
                {
                    ScanCode = scanCode
                }, OnCheckScanCode);
            }
        }

        private void OnCheckScanCode(ScanCodeResponse response)
        {
            // An empty EntityId means the code matches no record, so the ID is saved without a
            // prompt.
            if (response.EntityId == Guid.Empty)
            {
                base.Save(true);
                return;
            }

            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append("Matching");
            messageBuilder.Append(" ");

            // Maps the matched scan type to a label for the prompt; any type not listed here saves
            // without prompting.
            switch (response.ScanType)
            {
                case ScanValueTypeEnum.Operator:
                    messageBuilder.Append("Operator");
                    break;
                case ScanValueTypeEnum.Instrument:
                case ScanValueTypeEnum.Equipment:
                case ScanValueTypeEnum.Ward:
                case ScanValueTypeEnum.Restocking:
                case ScanValueTypeEnum.ToBeSterilised:
                    messageBuilder.Append("Item");
                    break;
                case ScanValueTypeEnum.SterilisationPack:
                    messageBuilder.Append("Item Content");
                    break;
                case ScanValueTypeEnum.ServiceOut:
                case ScanValueTypeEnum.ServiceIn:
                    messageBuilder.Append("Stock");
                    break;
                default:
                    base.Save(true);
                    return;
            }

            messageBuilder.Append(" ");
            // For a matched item, the message reads "Matching Item found: ", then the code and
            // description, a blank line and the confirmation request.
            messageBuilder.AppendLine("found: ");
            messageBuilder.AppendLine(response.EntityUniqueCode + " " + response.EntityDescription);
            messageBuilder.AppendLine();
            messageBuilder.Append("Please confirm if the patient Id is correct.");
            messageBuilder.AppendLine();

            // Confirming calls the base Save(bool) with true, so the scan check does not run
            // again. Declining clears every field without navigating away, so the user can
            // re-enter the ID.
            base.RaiseConfirmInteractionRequest("Record Found", messageBuilder.ToString(), (confirmed) =>
            {
                if (confirmed)
                {
                    this.Save(true);
                }
                else
                {
                    this.ClearEverything();
                }
            });
        }

        protected override void OnSaved(PatientIdDTO entity)
        {
            // Navigates back before publishing the saved entity on the same event that Cancel uses
            // with null.
            base.GoBack();
            base.EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Publish(entity);
        }
        #endregion

    }
}
