/*
 * Lets a user pick a CSV file of consultant preference lines, parses it into the model with
 * LINQtoCSV, checks each row by its type letter, and then imports it as a background process.
 * OpenFile clears the valid flag, reads the file, and hands the rows to ValidateImportData, which
 * sets _isFileValid only when no rule fails. CanSave reads that flag, so saving is possible only
 * after a clean load. The background-process overrides share QuantityToUpdate and
 * BackgroundProcess: IsBackgroundProcess sets them, ConfirmBackgroundProcess reads them to ask the
 * user and start the process, BackgroundProcessSaveUpdate sends the model with the process id, and
 * AfterBackgroundProcessingCompleted resets the model and publishes an update event.
 */
using FluentValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LINQtoCSV;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// MEF exports this view model under its interface, and KeepAlive = false tells Prism not to
    /// keep it alive in the region after navigating away.
    /// </summary>
    [Export(typeof(IImportConsultantPreferencesViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class ImportConsultantPreferencesViewModel : AddEditRecordViewModel<ImportConsultantPreferenceDTO>, IImportConsultantPreferencesViewModel
    {
        private readonly ILookupsDataService _dataService;
        private readonly ISyncDispatcherService _dispatcherService;
        private string _fileName;
        private bool _isFileValid;
        private bool _existingAppend;
        private bool _existingIgnore;


        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Set by MEF property injection rather than the constructor; ConfirmBackgroundProcess uses
        /// it to build the confirmation text and start the import.
        /// </summary>
        [Import]
        protected IBackgroundProcessService BackgroundProcessService { get; set; }

        /// <summary>
        /// MEF supplies these services when it creates the view model.
        /// </summary>
        [ImportingConstructor]
        public ImportConsultantPreferencesViewModel(
            ILookupsDataService dataService,
            ISettingsService settingsService,
            ISyncDispatcherService dispatcherService)
            : base()
        {

            _dataService = dataService;
            _settingsService = settingsService;
            _dispatcherService = dispatcherService;

        }

        /// <summary>
        /// Like the other bindable properties here, the setter raises PropertyChanged only when the
        /// value actually changes, so rebinding the same value causes no extra notifications.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);
                }
            }
        }

        /// <summary>
        /// Copied into Model.AppendToExisting just before the save request is sent.
        /// </summary>
        public bool ExistingAppend
        {
            get { return _existingAppend; }
            set
            {
                if (_existingAppend != value)
                {
                    _existingAppend = value;
                    RaisePropertyChanged(() => ExistingAppend);
                }
            }
        }

        public bool ExistingIgnore {
            get { return _existingIgnore; }
            set
            {
                if (_existingIgnore != value)
                {
                    _existingIgnore = value;
                    RaisePropertyChanged(() => ExistingIgnore);
                }
            }
        }

        /// <summary>
        /// Wraps OpenFile so the view can bind a button to it; there is no CanExecute condition.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get { return new DelegateCommand(OpenFile); }
        }

        public void OpenFile()
        {
            // Clearing the flag and file name first means a cancelled dialog or a failed load
            // leaves saving disabled, even if rows from an earlier file are still in the model.
            _isFileValid = false;
            FileName = string.Empty;
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                Filter = "Document Files(*.CSV))|*.csv"
            };

            var response = openFileDialog.ShowDialog();
            if (response == true)
            {
                FileName = openFileDialog.FileName;
                // Used both as the LINQtoCSV exception limit and in the message that tells the
                // user only the first errors are listed.
                int topErrors = 10;
                // Columns are read by position (FirstLineHasColumnNames false,
                // UseFieldIndexForReadingData true) and only properties carrying a CsvColumn
                // attribute are filled; unknown extra columns are ignored rather than raising
                // errors.
                var fileDescription = new CsvFileDescription
                {
                    SeparatorChar = ',',
                    IgnoreUnknownColumns = true,
                    UseFieldIndexForReadingData = true,
                    FirstLineHasColumnNames = false,
                    EnforceCsvColumnAttribute = true,
                    MaximumNbrExceptions = topErrors
                };
                try
                {
                    var loader = new CsvContext();
                    // Calling ToList inside the try forces the whole file to be read here, so
                    // parse errors are raised inside this block and caught below.
                    Model.Data =
                        loader.Read<ImportConsultantPreferenceLineDTO>(openFileDialog.FileName, fileDescription)
                            .ToList();
                    ValidateImportData();
                }
                catch (AggregatedException ex)
                {
                    // Re-evaluates the save command now that _isFileValid is false, disabling save
                    // after a failed load.
                    SaveCommandCanExecuteChanged();
                    string validationMessages = string.Empty;
                    if (ex.m_InnerExceptionsList.Count > 0)
                    {
                        foreach (Exception exception in ex.m_InnerExceptionsList)
                        {
                            // Each inner error becomes one line of the message; the line number,
                            // field name and value come from the exception's Data entries, and any
                            // other kind of error falls back to its Message.
                            if (exception.GetType() == typeof(MissingRequiredFieldException))
                            {
                                var missingField = exception as MissingRequiredFieldException;
                                validationMessages = validationMessages + Environment.NewLine +
                                                     String.Format("Missing required information on Line: {0} {1}",
                                                         Convert.ToInt32(missingField.Data["LineNbr"]),
                                                         Convert.ToString(missingField.Data["FieldName"]));
                            }
                            else if (exception.GetType() == typeof(WrongDataFormatException))
                            {
                                var wrongDataFormat = exception as WrongDataFormatException;
                                validationMessages = validationMessages + Environment.NewLine +
                                                     String.Format(
                                                         "Wrong data format on Line: {0} {1}  Value: {2}",
                                                         Convert.ToInt32(wrongDataFormat.Data["LineNbr"]),
                                                         Convert.ToString(wrongDataFormat.Data["FieldName"]),
                                                         Convert.ToString(wrongDataFormat.Data["FieldValue"]));
                            }
                            else
                            {
                                validationMessages = String.Format("{0}{1}{2}", validationMessages,
                                    Environment.NewLine, exception.Message);
                            }
                        }
                    }
                    else
                    {
                        // When the aggregate carries no inner errors, its own message is shown
                        // instead.
                        validationMessages = String.Format("{0}{1}", Environment.NewLine, ex.Message);
                    }

                    RaiseNotificationRequest(string.Format("CSV Load Failed", topErrors),
                        string.Format("The CSV file contains errors.{0}The first {1} error/s are displayed below, there may be more. {2}",
                            Environment.NewLine, topErrors, validationMessages));
                }
                catch (Exception exception)
                {
                    SaveCommandCanExecuteChanged();
                    RaiseNotificationRequest("CSV Load Failed", exception.Message);
                }
            }
        }

        /// <summary>
        /// Runs after a successful parse. Errors are counted per category rather than per row, so
        /// three rows with five-digit references give one message, "... in 3 rows". Only the first
        /// character of Type is checked, so "Pref" and "p" are both treated as a preference row.
        /// </summary>
        private void ValidateImportData()
        {
            if (Model.Data == null)
                return;
            // Validate
            int lineNbr = 0;
            var validationErrors = new List<string>();
            // Distinct type values are checked once each, so an unknown type appears once in the
            // error list however many rows use it.
            var types = Model.Data.Select(x => x.Type).Distinct().ToList();
            foreach (var type in types)
            {
                switch (type[0])
                {
                    case 'C':
                        break;
                    case 'H':
                        break;
                    case 'P':
                        break;
                    case 'c':
                        break;
                    case 'h':
                        break;
                    case 'p':
                        break;
                    default:
                        validationErrors.Add("Type column contain unknown entry of: " + type);
                        break;
                }
            }

            int countGmcMissing = 0;
            int countGmcNotExpectedLength = 0;
            int countGmcNotNumeric = 0;
            int countPrefMissingHospName = 0;
            int countPrefMissingPackCode = 0;
            int countConsColumn6Error = 0;
            int countConsColumn7Error = 0;
            int countHospMissingUnitRef = 0;
            int countHospColumn5Error = 0;
            int countHospColumn6Error = 0;
            int countHospColumn7Error = 0;
            // Rows whose type letter is unknown fall through the switch without being counted
            // here; they were already reported by the loop above.
            foreach (var line in Model.Data)
            {
                var type = line.Type[0];
                switch (type)
                {
                    // Preference rows need a reference, Column5 and Column6.
                    case 'P':
                    case 'p':
                        if (string.IsNullOrEmpty(line.Reference))
                        {
                            countGmcMissing++;
                        }
                        else
                        {
                            // Length and numeric checks are separate counters, so "12345" counts
                            // only as a wrong length while "AB12345" counts only as non-numeric;
                            // lineNbr just receives the TryParse output.
                            if (line.Reference.Length != 7)
                            {
                                countGmcNotExpectedLength++;
                            }
                            if (!int.TryParse(line.Reference, out lineNbr))
                            {
                                countGmcNotNumeric++;
                            }
                        }
                        if (string.IsNullOrEmpty(line.Column5))
                        {
                            countPrefMissingHospName++;
                        }
                        if (string.IsNullOrEmpty(line.Column6))
                        {
                            countPrefMissingPackCode++;
                        }
                        break;
                    // Consultant rows need the same reference checks but must leave Column6 and
                    // Column7 empty.
                    case 'C':
                    case 'c':
                        if (string.IsNullOrEmpty(line.Reference))
                        {
                            countGmcMissing++;
                        }
                        else
                        {
                            if (line.Reference.Length != 7)
                            {
                                countGmcNotExpectedLength++;
                            }
                            if (!int.TryParse(line.Reference, out lineNbr))
                            {
                                countGmcNotNumeric++;
                            }
                        }
                        if (!string.IsNullOrEmpty(line.Column6))
                        {
                            countConsColumn6Error++;
                        }
                        if (!string.IsNullOrEmpty(line.Column7))
                        {
                            countConsColumn7Error++;
                        }
                        break;
                    // Hospital rows need a reference of any form, and Column5 to Column7 must be
                    // empty.
                    case 'H':
                    case 'h':
                        if (string.IsNullOrEmpty(line.Reference))
                        {
                            countHospMissingUnitRef++;
                        }

                        if (!string.IsNullOrEmpty(line.Column5))
                        {
                            countHospColumn5Error++;
                        }
                        if (!string.IsNullOrEmpty(line.Column6))
                        {
                            countHospColumn6Error++;
                        }
                        if (!string.IsNullOrEmpty(line.Column7))
                        {
                            countHospColumn7Error++;
                        }
                        break;
                }
            }

            if (countGmcMissing > 0)
                validationErrors.Add("GMC reference missing in " + countGmcMissing.ToString() + " rows");
            if (countGmcNotExpectedLength > 0)
                validationErrors.Add("GMC reference not expect length (7 digits) in " + countGmcNotExpectedLength.ToString() + " rows");
            if (countGmcNotNumeric > 0)
                validationErrors.Add("GMC reference not numeric in " + countGmcNotNumeric.ToString() + " rows");
            if (countPrefMissingHospName > 0)
                validationErrors.Add("Preference data rows - missing hospital name in " + countPrefMissingHospName.ToString() + " rows");
            if (countPrefMissingPackCode > 0)
                validationErrors.Add("Preference data rows - missing pack code in " + countPrefMissingPackCode.ToString() + " rows");
            if (countConsColumn6Error > 0)
                validationErrors.Add("Consultant data rows - unexpected data in column 6 in " + countConsColumn6Error.ToString() + " rows");
            if (countConsColumn7Error > 0)
                validationErrors.Add("Consultant data rows - unexpected data in column 7 in " + countConsColumn7Error.ToString() + " rows");
            if (countHospMissingUnitRef > 0)
                validationErrors.Add("Hospital data rows - unit reference is missing in " + countHospMissingUnitRef.ToString() + " rows");
            if (countHospColumn5Error > 0)
                validationErrors.Add("Consultant data rows - unexpected data in column 5 in " + countHospColumn5Error.ToString() + " rows");
            if (countHospColumn6Error > 0)
                validationErrors.Add("Consultant data rows - unexpected data in column 6 in " + countHospColumn6Error.ToString() + " rows");
            if (countHospColumn7Error > 0)
                validationErrors.Add("Consultant data rows - unexpected data in column 7 in " + countHospColumn7Error.ToString() + " rows");

            // Caps the message at 10 entries: with 12 errors the header reads "12 errors", adds
            // the "first 10" line, and the loop stops after the tenth; with exactly 10 all are
            // shown and the extra line is left out.
            if (validationErrors.Any())
            {
                //Showing first 10 errors
                int validationCount = validationErrors.Count();
                var validationMessages = "The file has failed validation with " + validationCount.ToString() + " errors" + Environment.NewLine;
                if (validationCount > 10)
                    validationMessages = validationMessages + "The first 10 are shown below" + Environment.NewLine;
                validationCount = 0;
                foreach (var validationError in validationErrors)
                {
                    validationMessages = validationMessages + Environment.NewLine + validationError;
                    validationCount++;
                    if (validationCount >= 10) break;
                }
                RaiseNotificationRequest("Validation Failure", validationMessages);
            }
            else
            {
                // This is the only place that marks the file valid, so CanSave can succeed only
                // after a load with no validation errors.
                _isFileValid = true;
            }
            // Runs in both branches so the save button reflects the new value of _isFileValid.
            SaveCommandCanExecuteChanged(); //Force reevaluation
        }

        /// <summary>
        /// Starts the model with an empty list, so CanSave fails until a file is loaded and
        /// validated.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new ImportConsultantPreferenceDTO
            {
                Data = new List<ImportConsultantPreferenceLineDTO>()
            };
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Each visit starts with no file chosen and Ignore selected, before the base
            // navigation logic runs.
            FileName = string.Empty;
            ExistingIgnore = true;
            base.OnNavigatedToView(navigationContext, callback);
        }

        public override bool CanSave()
        {
            // All conditions must hold; a file with no data rows passes validation, but Count > 0
            // still keeps saving disabled.
            return (base.CanSave() && _isFileValid && Model != null && Model.Data != null && Model.Data.Count > 0);
        }

        protected override void DispatchSaveRequest(Action<ImportConsultantPreferenceDTO> onSaved)
        {
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AddImportConsultantPreference;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        /// <summary>
        /// Sets the row count and process kind that ConfirmBackgroundProcess and the background
        /// service read, so it must run before them; returning true selects the background-process
        /// path.
        /// </summary>
        protected override bool IsBackgroundProcess()
        {
            QuantityToUpdate = Model.Data.Count;
            BackgroundProcess = BackgroundProcessEnum.ConsultantPreferenceImport;
            return true;
        }

        protected override void ConfirmBackgroundProcess()
        {
            // The confirmation text is built from the row count set in IsBackgroundProcess.
            var message = BackgroundProcessService.GetConfimationMessage(QuantityToUpdate);

            RaiseConfirmInteractionRequest("Update changes", message,
                confirmed =>
                {
                    if (confirmed)
                    {
                        // Subscribing before starting means notifications raised as soon as the
                        // process begins are not missed; nothing starts if the user declines.
                        SubscribeToBackgroundProcess();
                        BackgroundProcessService.StartBackgroundProcess(BackgroundProcess, QuantityToUpdate);
                    }
                });
        }

        protected override void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            // The base handling runs first, then the append choice is copied into the model so the
            // request carries the user's current selection.
            base.BackgroundProcessSaveUpdate(backgroundProcessId);
            Model.AppendToExisting = ExistingAppend;
            // Sent one way with the background process id, so the server work is linked to the
            // process the user confirmed instead of returning a result here.
            DataService.DispatchRequestOneWay(new SaveImportConsultantPrefereneRequest()
            {
                RequestDTO = Model,
                ContextBackgroundProcessId = backgroundProcessId
            });
        }

        protected override void AfterBackgroundProcessingCompleted()
        {
            // The model is reset before OnSaved and the publish, so both receive a fresh empty
            // model rather than the imported rows.
            CreateDefaultModel();
            OnSaved(Model);
            EventAggregator.GetEvent<UpdateEvent<ImportConsultantPreferenceDTO>>().Publish(Model);
        }
    }

}
