using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Theatre;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// The view model backing the Add Edit view for Patient Id's
    /// </summary>
    [Export(typeof(IPatientIdAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PatientIdAddEditViewModel : AddEditRecordViewModel<PatientIdDTO>, IPatientIdAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// _canSave gates DispatchSaveRequest: a true value lets one save request through and is
        /// cleared at once, so a second save call in the same flow only re-arms it instead of
        /// sending twice.
        /// </summary>
        private bool _canSave, _NHSFormat, _confirmID;

        private bool
            _isPatient2Focused,
            _isPatient3Focused,
            _isConfirmNHSFocused,
            _isConfirm1Focused,
            _isConfirm2Focused,
            _isConfirm3Focused,
            _isConfirmFocused,
            _isCommentFocused;

        /// <summary>
        /// Read from the PatientIdFormat setting when editing starts; NHS100 and NHS511 mean the
        /// split three-field entry, FreeText and NotNHS the single field.
        /// </summary>
        private PatientIdFormatEnum _patientIdFormat;
        private bool _isCommentRequired;

        private readonly DelegateCommand
            _patientIdEnterCommand,
            _patientId3EnterCommand,
            _confirmIdEnterCommand,
            _confirmId3EnterCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// The validator is built here with the Theatre module, so validation rules come from that
        /// module's settings rather than from the base class.
        /// </summary>
        [ImportingConstructor]
        public PatientIdAddEditViewModel(ISettingsService settingsService)
        {
            Validator = new PatientIdValidator(settingsService, ModuleEnum.Theatre);
            _patientIdEnterCommand = new DelegateCommand(PatientIdAction);
            // The Enter key on the last field of each split entry is bound to a no-op, because
            // reaching the full length in field three already moves focus or saves.
            _patientId3EnterCommand = new DelegateCommand(DoNothing);
            _confirmIdEnterCommand = new DelegateCommand(ConfirmIdAction);
            _confirmId3EnterCommand = new DelegateCommand(DoNothing);
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand PatientIdEnterCommand
        {
            get { return _patientIdEnterCommand; }
        }

        public System.Windows.Input.ICommand PatientId3EnterCommand
        {
            get { return _patientId3EnterCommand; }
        }

        public System.Windows.Input.ICommand ConfirmIdEnterCommand
        {
            get { return _confirmIdEnterCommand; }
        }

        public System.Windows.Input.ICommand ConfirmId3EnterCommand
        {
            get { return _confirmId3EnterCommand; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the PatientId Field.
        /// </summary>
        public String PatientIdField
        {
            get { return Model.PatientIdField; }
            set
            {
                if (Model.PatientIdField != value)
                {
                    // A scanned value may carry a modifier; only the stripped code is stored, and
                    // IsAutoEnter acts as if Enter had been pressed after the scan.
                    var modifierResult =  AuthorizationService.ScanValueApplyModifier(value);
                    Model.PatientIdField = modifierResult.Code;
                    RaisePropertyChanged(() => PatientIdField);

                    if (modifierResult.IsAutoEnter)
                    {
                        // This runs after the property change is raised, so the move on to
                        // confirm, comment or save sees the new value.
                        PatientIdEnterCommand.Execute(null);
                    }
                }
            }
        }

        public String ConfirmIdField
        {
            get { return Model.ConfirmIdField; }
            set
            {
                if (Model.ConfirmIdField != value)
                {
                    var modifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    Model.ConfirmIdField = modifierResult.Code;
                    RaisePropertyChanged(() => ConfirmIdField);

                    if (modifierResult.IsAutoEnter)
                    {
                        ConfirmIdEnterCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the PatientId Field1.
        /// </summary>
        public String PatientIdField1
        {
            get { return Model.PatientIdField1; }
            set
            {
                if (Model.PatientIdField1 != value)
                {
                    String tempString = AuthorizationService.ScanValueApplyModifier(value).Code;

                    // A 10 character value is a whole split identifier scanned into the first box,
                    // for example "1234567890" becomes "123", "456" and "7890".
                    if (tempString.Length == 10)
                    {
                        //String is 10 characters made up of all 3 fields
                        SplitNHSInputString(tempString);
                    }
                    else
                    {
                        if (tempString.Length < 4)
                        {
                            Model.PatientIdField1 = tempString;
                            RaisePropertyChanged(() => PatientIdField1);
                            if (tempString.Length == 3)
                            {
                                IsPatient2Focused = true;
                            }
                        }
                        else
                        {
                            // A value of 4 to 9 characters fills this field with its first three
                            // and sends the rest to field two by way of its setter, so spaces are
                            // removed and focus moves on there; for example "12345" gives "123"
                            // and "45".
                            PatientIdField1 = tempString.Substring(0, 3);
                            RaisePropertyChanged(() => PatientIdField1);
                            PatientIdField2 = tempString.Substring(3, tempString.Length - 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the PatientId Field2.
        /// </summary>
        public String PatientIdField2
        {
            get { return Model.PatientIdField2; }
            set
            {
                if (Model.PatientIdField2 != value)
                {
                    //Needed to remove the accidental spaces before passing the string into the DTO
                    String tempString = RemoveSpaces(value);

                    Model.PatientIdField2 = tempString;
                    RaisePropertyChanged(() => PatientIdField2);
                    if (tempString.Length == 3)
                    {
                        // Reaching three characters moves the cursor to field three, the same way
                        // field one moves to field two.
                        IsPatient3Focused = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the PatientId Field3.
        /// </summary>
        public String PatientIdField3
        {
            get { return Model.PatientIdField3; }
            set
            {
                if (Model.PatientIdField3 != value)
                {
                    //Needed to remove the accidental spaces before passing the string into the DTO
                    String tempString = RemoveSpaces(value);

                    Model.PatientIdField3 = tempString;
                    RaisePropertyChanged(() => PatientIdField3);
                    // Four characters complete the split identifier. Confirmation comes first,
                    // then the required comment, and only when neither is needed is the save
                    // started.
                    if (tempString.Length == 4)
                    {
                        if (_confirmID)
                        {
                            IsConfirm1Focused = true;
                            return;
                        }
                        if (_isCommentRequired)
                        {
                            IsCommentFocused = true;
                            return;
                        }
                        Save();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ConfirmId Field1.
        /// </summary>
        public String ConfirmIdField1
        {
            get { return Model.ConfirmIdField1; }
            set
            {
                if (Model.ConfirmIdField1 != value)
                {
                    String tempString = AuthorizationService.ScanValueApplyModifier(value).Code;
                    if (tempString.Length == 10)
                    {
                        //String is 10 characters made up of all 3 fields
                        SplitNHSConfirmString(tempString);
                    }
                    else
                    {
                        // Unlike PatientIdField1, a value of 4 to 9 characters is stored whole
                        // here and not spread over the next fields.
                        Model.ConfirmIdField1 = tempString;
                        RaisePropertyChanged(() => ConfirmIdField1);
                        if (tempString.Length == 3)
                        {
                            IsConfirm2Focused = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ConfirmId Field2.
        /// </summary>
        public String ConfirmIdField2
        {
            get { return Model.ConfirmIdField2; }
            set
            {
                if (Model.ConfirmIdField2 != value)
                {
                    //Needed to remove the accidental spaces before passing the string into the DTO
                    String tempString = RemoveSpaces(value);
                    Model.ConfirmIdField2 = tempString;
                    RaisePropertyChanged(() => ConfirmIdField2);
                    if (tempString.Length == 3)
                    {
                        IsConfirm3Focused = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ConfirmId Field3.
        /// </summary>
        public String ConfirmIdField3
        {
            get { return Model.ConfirmIdField3; }
            set
            {
                if (Model.ConfirmIdField3 != value)
                {
                    //Needed to remove the accidental spaces before passing the string into the DTO
                    String tempString = RemoveSpaces(value);

                    Model.ConfirmIdField3 = tempString;
                    RaisePropertyChanged(() => ConfirmIdField3);
                    // Four characters complete the confirmation, so the next step is the comment
                    // or the save.
                    if (tempString.Length == 4)
                    {
                        if (_isCommentRequired)
                        {
                            IsCommentFocused = true;
                            return;
                        }
                        Save();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the NHS Format setting
        /// </summary>
        public bool IsNHSFormat
        {
            get { return _NHSFormat; }
        }

        /// <summary>
        /// Flip Value
        /// </summary>
        public bool IsNotNHSFormat
        {
            get { return !_NHSFormat; }
        }

        /// <summary>
        /// Determines if a confirm ID is  required
        /// </summary>
        public bool IsConfirmID
        {
            get { return _confirmID; }
        }

        public bool IsConfirmIDAndNHSFormat
        {
            get { return _confirmID && _NHSFormat; }
        }

        public bool IsConfirmIDAndNotNHSFormat
        {
            get { return _confirmID && !_NHSFormat; }
        }

        /// <summary>
        /// Gets or sets the Comment Field.
        /// </summary>
        public String Comment
        {
            get { return Model.Comment; }
            set
            {
                if (Model.Comment != value)
                {
                    Model.Comment = value;
                    RaisePropertyChanged(() => Comment);
                    // Typing a comment re-arms saving, which editing in an NHS format leaves
                    // disabled at first.
                    _canSave = true;
                }
            }
        }

        /// <summary>
        /// Value to determine if the field is required in the view
        /// </summary>
        public bool IsCommentRequired
        {
            get { return _isCommentRequired; }
        }

        /// <summary>
        /// Determines if the confirm starts in focus
        /// </summary>
        public bool IsConfirmFocused
        {
            get { return _isConfirmFocused; }
            set
            {
                if (_isConfirmFocused != value)
                {
                    _isConfirmFocused = value;
                    RaisePropertyChanged(() => IsConfirmFocused);
                }
            }
        }

        /// <summary>
        /// Determines if the patient field2 max is reached
        /// </summary>
        public bool IsPatient2Focused
        {
            get { return _isPatient2Focused; }
            set
            {
                if (_isPatient2Focused != value)
                {
                    _isPatient2Focused = value;
                    RaisePropertyChanged(() => IsPatient2Focused);
                }
            }
        }

        /// <summary>
        /// Determines if the patient field3 max is reached
        /// </summary>
        public bool IsPatient3Focused
        {
            get { return _isPatient3Focused; }
            set
            {
                if (_isPatient3Focused != value)
                {
                    _isPatient3Focused = value;
                    RaisePropertyChanged(() => IsPatient3Focused);
                }
            }
        }

        /// <summary>
        /// Gets or sets the confirm NHS field should be focused
        /// </summary>
        public bool IsConfirmNHSFocused
        {
            get { return _isConfirmNHSFocused; }
            set
            {
                if (_isConfirmNHSFocused != value)
                {
                    _isConfirmNHSFocused = value;
                    RaisePropertyChanged(() => IsConfirmNHSFocused);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is confirm field1 have focus
        /// </summary>
        public bool IsConfirm1Focused
        {
            get { return _isConfirm1Focused; }
            set
            {
                if (_isConfirm1Focused != value)
                {
                    _isConfirm1Focused = value;
                    // The shared NHS confirm flag must be recalculated before the change is
                    // raised, so it stays true while any of the three confirm boxes holds focus.
                    CanFocusNHSPassword();
                    RaisePropertyChanged(() => IsConfirm1Focused);
                }
            }
        }


        /// <summary>
        /// Gets or sets the is confirm field2 have focus
        /// </summary>
        public bool IsConfirm2Focused
        {
            get { return _isConfirm2Focused; }
            set
            {
                if (_isConfirm2Focused != value)
                {
                    _isConfirm2Focused = value;
                    CanFocusNHSPassword();
                    RaisePropertyChanged(() => IsConfirm2Focused);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is confirm field3 have focus
        /// </summary>
        public bool IsConfirm3Focused
        {
            get { return _isConfirm3Focused; }
            set
            {
                if (_isConfirm3Focused != value)
                {
                    _isConfirm3Focused = value;
                    CanFocusNHSPassword();
                    RaisePropertyChanged(() => IsConfirm3Focused);
                }
            }
        }

        /// <summary>
        /// Gets or sets if field should be focused
        /// </summary>
        public bool IsCommentFocused
        {
            get { return _isCommentFocused; }
            set
            {
                if (_isCommentFocused != value)
                {
                    _isCommentFocused = value;
                    RaisePropertyChanged(() => IsCommentFocused);
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Method called when the PatientId is sucessfully scanned (Either through autoenter or manually pressing ok)
        /// </summary>
        private void PatientIdAction()
        {
            // Confirmation takes priority over the comment, and the save runs only when neither is
            // required; the split-field setters follow the same order.
            if (_confirmID)
            {
                IsConfirmFocused = true;
                return;
            }
            if (_isCommentRequired)
            {
                IsCommentFocused = true;
                return;
            }
            Save();
        }

        /// <summary>
        /// Method called when the ConfirmID is sucessfully scanned (Either through autoenter or manually pressing ok)
        /// </summary>
        private void ConfirmIdAction()
        {
            if (_isCommentRequired)
            {
                IsCommentFocused = true;
                return;
            }
            Save();
        }

        private void DoNothing()
        {
        }

        /// <summary>
        /// Removes the spaces in the string
        /// </summary>
        /// <param name="stringWithSpace"></param>
        /// <returns></returns>
        private String RemoveSpaces(String stringWithSpace)
        {
            // Every run of whitespace is removed, including inner spaces, so "123 456" becomes
            // "123456".
            String test = Regex.Replace(stringWithSpace, @"\s+", "");
            return test;
        }


        /// <summary>
        /// Checks if the inputString has modifiers in it
        /// </summary>
        /// <param name="stringWithSpace"></param>
        /// <returns></returns>
        private ScanValueModifierResult CheckForModifiedScanValue(String stringWithSpace)
        {
            var modifierResult = AuthorizationService.ScanValueApplyModifier(stringWithSpace);
            modifierResult.Code = RemoveSpaces(modifierResult.Code);
            return modifierResult;
        }

        private void Warning(ValidatePatientIdDTO result)
        {
            //Need to retrieve the warning text to display on the screen
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    Type = EnumeratedTypeEnum.PatientIdWarning
                }
            }, response => RaiseWarningScreen(response.Entity, result));
        }

        private void RaiseWarningScreen(WarningDTO dto, ValidatePatientIdDTO validateDto)
        {
            dto.WarningDescription = "Patient ID matches a known Pack ID/Operator as shown above.";
            // MatchType.Value is read only when a match type is present.
            if (validateDto.MatchType != null)
            {
                dto.EnumeratedValue = (int)validateDto.MatchType.Value;
            }
            dto.WarningText = "If you wish to accept this patient id having read and understood the message, scan your name badge." + Environment.NewLine + "You can cancel the request to make a change to this patient id.";
            if (validateDto.MatchType != null)
            {
                switch (validateDto.MatchType.Value)
                {
                    case PatientIdMatchTypeEnum.Operator:
                        dto.PackDescription = validateDto.Description;
                        dto.PackCode = validateDto.Type;
                        break;
                    case PatientIdMatchTypeEnum.Loan:
                        dto.PackDescription = validateDto.Description;
                        break;
                    case PatientIdMatchTypeEnum.ActivePack:
                        dto.PackCode = validateDto.Code;
                        dto.PackDescription = validateDto.Description;
                        dto.PackGIAI = validateDto.GIAI;
                        dto.PackUserCode = validateDto.UserCode;
                        dto.PackId = validateDto.Id;
                        break;
                }
            }

            SoundPlayerService.PlaySound("Failure.wav");
            // The handler unsubscribes itself when it runs, so one subscription is made per
            // warning shown.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            var query = new UriQuery { { "IsPatientWarning", "true" } };
            RegionManager.Regions["PopupRegion"].Context = dto;
            // The popup reads the warning from the region context, so the context has to be set
            // before navigating.
            RegionManager.RequestNavigate("PopupRegion".ToString(), new Uri("WarningView".ToString() + query, UriKind.Relative));
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            if (dto != null)
            {
                // When no badge operator comes back, the logged-in operator is recorded as having
                // accepted the match.
                Model.MatchOperatorId = dto.OperatorId ?? AuthorizationService.OperatorId;
                Model.MatchType = (PatientIdMatchTypeEnum)dto.EnumeratedValue;
                // Save(true) is the path that goes on to store the record once the warning has
                // been accepted.
                Save(true);
            }

        }

        /// <summary>
        /// The caller must pass exactly 10 characters, split as 3, 3 and 4.
        /// </summary>
        private void SplitNHSInputString(String inputString)
        {
            Model.PatientIdField1 = inputString.Substring(0, 3);
            Model.PatientIdField2 = inputString.Substring(3, 3);
            Model.PatientIdField3 = inputString.Substring(6, 4);
            RaisePropertyChanged(() => PatientIdField1);
            RaisePropertyChanged(() => PatientIdField2);
            RaisePropertyChanged(() => PatientIdField3);

            if (_confirmID)
            {
                IsConfirm1Focused = true;
                return;
            }
            if (_isCommentRequired)
            {
                IsCommentFocused = true;
                return;
            }
            Save();
        }

        private void SplitNHSConfirmString(String inputString)
        {
            Model.ConfirmIdField1 = inputString.Substring(0, 3);
            Model.ConfirmIdField2 = inputString.Substring(3, 3);
            Model.ConfirmIdField3 = inputString.Substring(6, 4);
            RaisePropertyChanged(() => ConfirmIdField1);
            RaisePropertyChanged(() => ConfirmIdField2);
            RaisePropertyChanged(() => ConfirmIdField3);
            if (_isCommentRequired)
            {
                IsCommentFocused = true;
                return;
            }
            Save();
        }

        private void CanFocusNHSPassword()
        {
            // The confirm group counts as focused while any one of its three boxes has focus.
            if (IsConfirm1Focused || IsConfirm2Focused || IsConfirm3Focused)
            {
                IsConfirmNHSFocused = true;
                return;
            }

            IsConfirmNHSFocused = false;
        }

        private void SetNHSFormat()
        {
            // Any other format value leaves _NHSFormat unchanged.
            switch (_patientIdFormat)
            {
                case PatientIdFormatEnum.FreeText:
                case PatientIdFormatEnum.NotNHS:
                    _NHSFormat = false;
                    break;
                case PatientIdFormatEnum.NHS100:
                case PatientIdFormatEnum.NHS511:
                    _NHSFormat = true;
                    break;
            }
        }

        #endregion

        #region AddEditRecordViewModel Implementation

        /// <summary>
        /// Performs some initialisation on view data.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Called when navigating to the view for adding
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // This screen only edits an existing record, so navigating to it for adding is
            // refused.
            throw new SystemException("Add not valid");
        }

        /// <summary>
        /// Create the default model to be used for the view data
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PatientIdDTO();
        }

        /// <summary>
        /// Called when the view comes into focus
        /// </summary>
        /// <param name="navigationContext">Context passed to the view model</param>
        /// /// <param name="callback">Callback which is called after the model has been loaded.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            _canSave = true;
            // Only an "Add" context skips the comment; every other value makes the comment
            // required.
            if (GetValueFromContext("IsEditing") == "Add")
            {
                _isCommentRequired = false;
            }
            else
            {
                _isCommentRequired = true;
                if (_patientIdFormat == PatientIdFormatEnum.NHS100 || _patientIdFormat == PatientIdFormatEnum.NHS511)
                {
                    // In an NHS format the first save call only re-arms saving, and a later call
                    // or a comment edit lets the request through.
                    _canSave = false;
                }
            }

            // Match details from an earlier warning are cleared, so only an acceptance made during
            // this visit is sent.
            Model.MatchType = null;
            Model.MatchOperatorId = null;
        }

        /// <summary>
        /// Called when navigating to the view for editing the current record
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Enum.Parse throws when the stored setting is not a member of PatientIdFormatEnum.
            _patientIdFormat = (PatientIdFormatEnum)Enum.Parse(typeof(PatientIdFormatEnum), SettingService.GetStringSetting(SettingEnum.PatientIdFormat));
            _confirmID = SettingService.GetBooleanSetting(SettingEnum.PatientIdConfirmationRequired);
            SetNHSFormat();
            Title = "Enter Patient ID";
            CreateDefaultModel();
            Model.Id = id;
        }

        /// <summary>
        /// Determines the save permission
        /// </summary>
        /// <returns>Save Permission enumerationb</returns>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.TheatreScan;
        }

        // Needed to override this save method as we need to validate the patient id (which has to be done asynchronously as it validates against the server)
        // Then once confirmed, save the model which will save it to the database.

        /// <summary>
        /// Dispatches the save request to the service layer.
        /// </summary>
        /// <param name="onSaved">The callback widh which to invoke when the request is complete.</param>
        protected override void DispatchSaveRequest(Action<PatientIdDTO> onSaved)
        {
            if (_canSave)
            {
                _canSave = false;
                DataService.DispatchRequest<SavePatientIdRequest, PatientIdResponse>(new SavePatientIdRequest
                {
                    Entity = Model
                }, response =>
                {
                    // On success the view closes, listeners get a null PatientIdDTO as a change
                    // signal, and cached site settings are refreshed.
                    GoBack();
                    EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Publish(null);
                    DataService.Invalidate("SiteSettingsClient");
                });

            }
            else
            {
                _canSave = true;
            }
        }

        /// <summary>
        /// Saves the modified model to the database if valid.
        /// </summary>
        public override void Save()
        {
            // The server check runs first; a match opens the warning screen and the record is
            // stored only after that warning is accepted, otherwise it is stored directly.
            if (IsValid)
            {
                // Here calls the pre checker to ensure that the patient id is valid
                //NOTE:This is asynchronous
                DataService.DispatchRequest<ValidatePatientIdRequest, ValidatePatientIdResponse>(new ValidatePatientIdRequest
                {
                    PatientId = Model.PatientIdField
                },
                (response) =>
                {
                    if (response.Entity.MatchType != null)
                    {
                        Warning(response.Entity);
                    }
                    else
                    {
                        Save(true);
                    }
                });
            }
            else
            {
                // All rule sets are turned on for one refresh so every error shows, and then the
                // default level is restored.
                ErrorCheckRuleSet = "*";
                RaisePropertyChanged(string.Empty);
                ErrorCheckRuleSet = ValidationLevel.Default.ToString();
            }
        }

        #endregion
    }
}
