/*
 * Imports pack item groups from a CSV file chosen by the user. OpenFile reads the file with
 * LINQtoCSV into Model.Data and reports parse errors as a notification. ValidateImportData then
 * sets the flag that, together with a non-empty row list, enables saving. Saving runs as a
 * background process: IsBackgroundProcess records the row count and process type, and
 * ConfirmBackgroundProcess asks the user before subscribing and starting the process.
 * BackgroundProcessSaveUpdate sends the rows tagged with the process id, and
 * AfterBackgroundProcessingCompleted resets the model and publishes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LINQtoCSV;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IPackItemGroupImportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class PackItemGroupImportViewModel : AddEditRecordViewModel<PackItemGroupImportDTO>, IPackItemGroupImportViewModel
    {
        private readonly ILookupsDataService _dataService;
        private readonly ISyncDispatcherService _dispatcherService;
        private string _fileName;
        /// <summary>
        /// Cleared at the start of every OpenFile and set only by ValidateImportData. CanSave reads
        /// it.
        /// </summary>
        private bool _isFileValid;
        private readonly ISettingsService _settingsService;

        [Import]
        protected IBackgroundProcessService BackgroundProcessService { get; set; }

        [ImportingConstructor]
        public PackItemGroupImportViewModel(ILookupsDataService dataService, ISettingsService settingsService, ISyncDispatcherService dispatcherService)
        {
            _dataService = dataService;
            _settingsService = settingsService;
            _dispatcherService = dispatcherService;
        }

        public string FileName
        {
            get => _fileName;
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);
                }
            }
        }

        public ICommand OpenFileCommand
        {
            // Each read of the property builds a new command bound to OpenFile.
            get { return new DelegateCommand(OpenFile); }
        }

        public void OpenFile()
        {
            // Resetting before the dialog opens means a cancelled dialog or a failed read leaves
            // saving disabled.
            _isFileValid = false;

            FileName = string.Empty;

            var openFileDialog = new OpenFileDialog();

            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Document Files(*.CSV))|*.csv";

            var openFileResult = openFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true continues. On cancel,
            // FileName stays empty.
            if (openFileResult == true)
            {
                FileName = openFileDialog.FileName;

                // One value both caps how many parse errors LINQtoCSV collects and is quoted in
                // the failure message.
                var maxNbrErrors = 10;

                // The file is comma-separated with no header row, and fields are mapped to the DTO
                // by the field indexes in its CsvColumn attributes; extra columns are ignored.
                var csvFileDescription = new CsvFileDescription
                {
                    SeparatorChar = ',',
                    IgnoreUnknownColumns = true,
                    UseFieldIndexForReadingData = true,
                    FirstLineHasColumnNames = false,
                    EnforceCsvColumnAttribute = true,
                    MaximumNbrExceptions = maxNbrErrors,
                };

                try
                {
                    var cc = new CsvContext();
                    // ToList enumerates the rows now, so read errors are thrown inside this try
                    // rather than later. It also replaces any rows already in Model.Data.
                    Model.Data = cc.Read<PackItemGroupImportDataLineDTO>(openFileDialog.FileName, csvFileDescription).ToList();

                    ValidateImportData();
                }
                catch (AggregatedException ae)
                {
                    // _isFileValid is still false here, so refreshing the command disables Save.
                    SaveCommandCanExecuteChanged();

                    var messageDetails = string.Empty;

                    if (ae.m_InnerExceptionsList.Count > 0)
                    {
                        //only show the first N errors in AggregatedException
                        foreach (var ex in ae.m_InnerExceptionsList)
                        {
                            // The check compares exact types, so a subclass of either exception
                            // falls to the generic branch that shows only its Message. Line number
                            // and field name come from each exception's Data entries.
                            if (ex.GetType() == typeof(MissingRequiredFieldException))
                            {
                                var missingReqFields = ex as MissingRequiredFieldException;

                                messageDetails += Environment.NewLine + $"Missing required information on Line: {Convert.ToInt32(missingReqFields.Data["LineNbr"])} {Convert.ToString(missingReqFields.Data["FieldName"])}";
                            }
                            else if (ex.GetType() == typeof(WrongDataFormatException))
                            {
                                var wrongDataFormat = ex as WrongDataFormatException;

                                messageDetails += Environment.NewLine + $"Wrong data format on Line: {Convert.ToInt32(wrongDataFormat.Data["LineNbr"])} {Convert.ToString(wrongDataFormat.Data["FieldName"])}  Value: {Convert.ToString(wrongDataFormat.Data["FieldValue"])}";
                            }
                            else
                            {
                                messageDetails = $"{messageDetails}{Environment.NewLine}{ex.Message}";
                            }
                        }
                    }
                    else
                    {
                        // With no inner exceptions, the aggregate's own message is the only detail
                        // shown.
                        messageDetails = $"{Environment.NewLine}{ae.Message}";
                    }

                    RaiseNotificationRequest($"CSV Load Failed", $"The CSV file contains errors.{Environment.NewLine}The first {maxNbrErrors} error/s are displayed below, there may be more. {messageDetails}");
                }
                catch (Exception exc)
                {
                    // Any other failure, such as an unreadable file, is reported with its plain
                    // message.
                    SaveCommandCanExecuteChanged();

                    RaiseNotificationRequest("CSV Load Failed", exc.Message);
                }
            }
        }

        private void ValidateImportData()
        {
            // With no rows object, the method returns without setting the flag or refreshing the
            // command.
            if (Model.Data == null) { return; }

            var validationResult = new List<string>();

            if (validationResult.Any())
            {
                var failCount = validationResult.Count();
                var errors = $"The file has failed validation with {failCount} errors{Environment.NewLine}";

                if (failCount > 10)
                {
                    errors += $"The first 10 are shown below{Environment.NewLine}";
                }

                failCount = 0;
                foreach (string item in validationResult)
                {
                    errors += $"{Environment.NewLine}{item}";
                    failCount++;
                    if (failCount >= 10)
                    {
                        break;
                    }
                }

                RaiseNotificationRequest("Validation Failure", errors);
            }
            else
            {
                // This is the only place the file is marked valid.
                _isFileValid = true;
            }

            // Makes the Save command re-query CanSave now that the flag may have changed.
            SaveCommandCanExecuteChanged();
        }

        protected override void CreateDefaultModel()
        {
            // An empty list rather than null keeps Count usable; with zero rows CanSave is false.
            Model = new PackItemGroupImportDTO
            {
                Data = new List<PackItemGroupImportDataLineDTO>()
            };
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clears the file shown from an earlier visit before the base handles navigation.
            FileName = string.Empty;
            base.OnNavigatedToView(navigationContext, callback);
        }


        public override bool CanSave()
        {
            // Every condition must hold; a file that passed validation but gave 0 rows still
            // cannot be saved.
            return base.CanSave() && _isFileValid && Model != null && Model.Data != null && Model.Data.Count > 0;
        }

        protected override void DispatchSaveRequest(Action<PackItemGroupImportDTO> onSaved)
        {
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ManagePackItemGroups;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        protected override bool IsBackgroundProcess()
        {
            // The row count becomes the quantity passed to the confirmation message and to
            // StartBackgroundProcess; for 120 rows both receive 120.
            QuantityToUpdate = Model.Data.Count;
            BackgroundProcess = BackgroundProcessEnum.ProcessPackItemGroupImport;
            return true;
        }

        protected override void ConfirmBackgroundProcess()
        {
            var confirmation = BackgroundProcessService.GetConfimationMessage(QuantityToUpdate);

            // If the user declines, nothing is subscribed or started. Subscribing before starting
            // means the process's messages are listened for from its start.
            RaiseConfirmInteractionRequest("Update changes", confirmation, (confirmed =>
            {
                if (confirmed)
                {
                    // Subscribe to background process messages
                    SubscribeToBackgroundProcess();
                    // Start background process
                    BackgroundProcessService.StartBackgroundProcess(BackgroundProcess, QuantityToUpdate);
                }
            }));
        }

        // Send the Upload request to the server
        protected override void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            // The base runs first, then the whole Model with every row goes out in one request.
            base.BackgroundProcessSaveUpdate(backgroundProcessId);

            var saveRequest = new SavePackItemGroupImportRequest { RequestDTO = Model };
            // The process id ties this request to the background process the user confirmed.
            saveRequest.ContextBackgroundProcessId = backgroundProcessId;

            // The request is one-way, so no response is handled here; completion arrives through
            // AfterBackgroundProcessingCompleted.
            DataService.DispatchRequestOneWay(saveRequest);
        }

        protected override void AfterBackgroundProcessingCompleted()
        {
            // The model is replaced first, so OnSaved and the published event both receive the new
            // empty DTO rather than the imported rows.
            CreateDefaultModel();
            OnSaved(Model);
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemGroupImportDTO>>().Publish(Model);
        }
    }
}
