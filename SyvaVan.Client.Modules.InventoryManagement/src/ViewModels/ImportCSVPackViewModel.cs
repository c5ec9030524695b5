/*
 * Lets the user pick a CSV file, reads it with LINQtoCSV into one of two row formats chosen by the
 * version flags, checks the rows and reports the result in a notification. OpenFile fills _packsV1
 * or _packsV2 and calls the matching validation method. That method sets the field to null on a
 * fatal problem, or leaves it set and shows a summary. CanSave reads the same fields, the version
 * flags and the chosen transfer point, so Save can only come on after a file has loaded and
 * passed. On save the held rows are copied into the model and dispatched, and the ids of the added
 * packs are published as an event.
 */
using log4net;
using LINQtoCSV;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive false tells the Prism region not to keep
    /// this instance after the user navigates away, so loaded rows and flags start fresh on the
    /// next visit.
    /// </summary>
    [Export(typeof(IImportCSVPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class ImportCSVPackViewModel : AddEditRecordViewModel<ImportCSVPackDTO>,IImportCSVPackViewModel
    {
        /// <summary>
        /// _dataService supplies the transfer point list. _dispatcherService runs the
        /// duplicate-name and scan-code lookups during version 1 validation.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private readonly ISyncDispatcherService _dispatcherService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Filled by SetTransferPoints from the asynchronous init action. It is sorted by
        /// description.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem> _transferPoints;
        private string _fileName;
        /// <summary>
        /// The validation that ran last sets these two counters. They are used only to build the
        /// summary messages.
        /// </summary>
        private int _packCount;
        private int _stockCount;
        /// <summary>
        /// These are two separate booleans, not one choice. OpenFile tests only _isVersionOne to
        /// pick the parser, so any other state is read as version 2. CanSave and
        /// SetModelInfoBeforeSave test each flag on its own.
        /// </summary>
        private bool _isVersionOne;
        private bool _isVersionTwo;
        /// <summary>
        /// These hold the rows from the last read. The active one is assigned before validation and
        /// set back to null when validation rejects the file. CanSave needs the field for the
        /// active version to be non-null.
        /// </summary>
        private IEnumerable<ImportCSVPackV1DTO> _packsV1;
        private IEnumerable<ImportCSVPackV2DTO> _packsV2;
        /// <summary>
        /// These are the maximum lengths used to cut version 1 pack and stock fields. A longer
        /// value keeps only its first N characters. For example, a 75-character stock name keeps
        /// its first 60.
        /// </summary>
        private readonly int _packDescriptionLength = 60;
        private readonly int _packUCLength = 20;
        private readonly int _packGIAILength = 34;
        private readonly int _stockDescriptionLength = 60;
        private readonly int _stockUCLength = 20;
        private readonly int _stockGIAILength = 34;

        /// <summary>
        /// MEF calls this constructor and supplies the three services.
        /// </summary>
        [ImportingConstructor]
        public ImportCSVPackViewModel(ILookupsDataService dataService, ISettingsService settingsService, ISyncDispatcherService dispatcherService)
        {
            _dataService = dataService;
            _settingsService = settingsService;
            _dispatcherService = dispatcherService;
        }

        #region Properties
        /// <summary>
        /// Setting either flag also raises change notifications for the other flag, for
        /// IsTransferPointVisible and for VersionNote, because all of them are read from the two
        /// flag fields.
        /// </summary>
        public bool IsVersionOne
        {
            get { return _isVersionOne; }
            set {
                if (_isVersionOne != value)
                {
                    _isVersionOne = value;
                    RaisePropertyChanged(() => IsVersionOne);
                    RaisePropertyChanged(() => IsVersionTwo);
                    RaisePropertyChanged(() => IsTransferPointVisible);
                    RaisePropertyChanged(() => VersionNote);
                }
            }
        }

        public bool IsVersionTwo
        {
            get { return _isVersionTwo; }
            set
            {
                if (_isVersionTwo != value)
                {
                    _isVersionTwo = value;
                    RaisePropertyChanged(() => IsVersionTwo);
                    RaisePropertyChanged(() => IsVersionOne);
                    RaisePropertyChanged(() => IsTransferPointVisible);
                    RaisePropertyChanged(() => VersionNote);
                }
            }
        }

        /// <summary>
        /// The value is stored directly on the model that is sent on save. A change re-evaluates
        /// Save, because version 1 cannot save without a non-empty transfer point id.
        /// </summary>
        public Guid? ImportTransferPointId
        {
            get { return Model.ImportTransferPointId; }
            set
            {
                if (Model.ImportTransferPointId != value)
                {
                    Model.ImportTransferPointId = value;
                     RaisePropertyChanged(() => ImportTransferPointId);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        public String FileName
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
        /// This is true only for version 1. Version 2 files give a transfer point on each pack row
        /// instead.
        /// </summary>
        public bool IsTransferPointVisible
        {
            get { return _isVersionOne; }
        }

        /// <summary>
        /// This is the help text for the expected column headers. Any state other than version 1
        /// gets the version 2 text.
        /// </summary>
        public string VersionNote
        {
            get { if (_isVersionOne) { return "Version 1" + System.Environment.NewLine + "Fixed Header Names of PackCode, PackName, PackGIAI, StockCode, StockName, StockQty & StockGIAI" + System.Environment.NewLine + "Pack details are repreated per line of contents" + System.Environment.NewLine + "Only one pack per file can be imported"; } else { return "Version 2" + System.Environment.NewLine + "Fixed Header Names of RowType, Type, Name, Code, GIAI & Info" + System.Environment.NewLine + "Individual rows for pack details and content details" + System.Environment.NewLine + "Can have multiple packs per file"; } }
        }


        public System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each read of this property builds a new DelegateCommand around OpenFile. It has no
        /// CanExecute condition, so a file can be opened in either version state.
        /// </summary>
        public System.Windows.Input.ICommand OpenFileCommand
        {
            get
            {
                return new Microsoft.Practices.Prism.Commands.DelegateCommand(OpenFile);
            }
        }
        #endregion

        /// <summary>
        /// Shows a file dialog, parses the chosen file in the format picked by _isVersionOne, and
        /// then runs the matching validation. That validation posts its own result notification.
        /// LINQtoCSV gathers parse errors into one AggregatedException, which is turned into a
        /// single multi-line message.
        /// </summary>
        public void OpenFile()
        {
            // The name is cleared first, so a cancelled dialog leaves no earlier file name on
            // screen.
            FileName = string.Empty;

            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "Document Files(*.CSV))|*.csv";
            // ShowDialog returns a nullable bool. Only an explicit true means a file was chosen,
            // so Cancel or closing the dialog ends the method here.
            if (dlg.ShowDialog() == true)
            {

                FileName = dlg.FileName;
                // This value is passed to LINQtoCSV as the number of errors it collects before
                // giving up. It is also quoted in the failure message.
                var maximumNumberOfExceptions = 10;

                // Setup CSV file context and details.
                var fileDescription = new CsvFileDescription
                {
                    SeparatorChar = ',', // comma delimited
                    FirstLineHasColumnNames = true, // first line holds the column headers
                    MaximumNbrExceptions = maximumNumberOfExceptions, // max exceptions per load.
                    IgnoreUnknownColumns = true, // dont report errors for extra columns
                    EnforceCsvColumnAttribute = true // we are using column attributes for naming
                };


                // The outer catch handles errors the CSV reader collects; any other exception
                // shows only its own message.
                try
                {
                    var context = new CsvContext();
                    if (_isVersionOne)
                    {
                        // ToList forces the whole file to be read inside this try. LINQtoCSV reads
                        // lazily, so without it the parse errors would appear later, outside these
                        // catch blocks.
                        _packsV1 = context.Read<ImportCSVPackV1DTO>(dlg.FileName, fileDescription).ToList();
                        ValidateFileVersion1();
                    }
                    else
                    {
                        // Version 2 rows are read here. Their RowType, Type and Info columns are
                        // only interpreted later, in ValidateFileVersion2.
                        _packsV2 = context.Read<ImportCSVPackV2DTO>(dlg.FileName, fileDescription).ToList();
                        ValidateFileVersion2();
                    }
                }
                catch (AggregatedException ae)
                {
                    // report any issues with the file in a maximum of 10 exceptions
                    var message = string.Empty;
                    // Each inner exception adds one line to the message. The two known LINQtoCSV
                    // kinds carry the line number and field name in their Data dictionary. Any
                    // other kind adds its Message.
                    if (ae.m_InnerExceptionsList.Count > 0)
                    {
                        foreach (var ex in ae.m_InnerExceptionsList)
                        {
                            // The match is on the exact type, so a subclass of these exceptions
                            // falls through to the generic branch.
                            if (ex.GetType() == typeof(MissingRequiredFieldException))
                            {
                                var missingFieldException = ex as MissingRequiredFieldException;
                                message = message + Environment.NewLine + string.Format("Missing required information on Line: {0}  Field: {1}", Convert.ToInt32(missingFieldException.Data["LineNbr"]), Convert.ToString(missingFieldException.Data["FieldName"]));
                            }
                            else if (ex.GetType() == typeof(WrongDataFormatException))
                            {
                                // This branch follows the same pattern as the one above and also
                                // adds the value that failed to parse.
                                var missingFieldException = ex as WrongDataFormatException;
                                message = message + Environment.NewLine + string.Format("Wrong data format on Line: {0}  Field: {1}  Value: {2}", Convert.ToInt32(missingFieldException.Data["LineNbr"]), Convert.ToString(missingFieldException.Data["FieldName"]), Convert.ToString(missingFieldException.Data["FieldValue"]));
                            }
                            else
                            {
                                message = string.Format("{0}{1}{2}", message, Environment.NewLine, ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // When no inner exceptions were collected, the aggregate's own message is
                        // shown.
                        message = string.Format("{0}{1}", Environment.NewLine, ae.Message);
                    }

                        RaiseNotificationRequest(string.Format("CSV Load Failed", maximumNumberOfExceptions), 
                                                string.Format("The CSV file contains errors.{0}The first {1} error/s are displayed below, there may be more. {2}", Environment.NewLine, maximumNumberOfExceptions, message));

                }
                catch(Exception ex)
                {
                    // general exception details
                    RaiseNotificationRequest("CSV Load Failed", ex.Message);
                }

            }
        }


        /// <summary>
        /// This method validates the records loaded into _packsV1 and reports the results
        /// </summary>
        private void ValidateFileVersion1()
        {
            // If there are no rows, the method returns without posting any notification.
            if (_packsV1 == null)
                return;

            // count packs and stock within file
            _packCount = _packsV1.GroupBy(p => new
                {
                    p.PackUserCode,
                    p.PackDescription,
                    p.PackGIAI
                }).Count();
            // Packs are counted above as distinct (user code, description, GIAI) groups, so two
            // rows that differ only in GIAI count as two packs. Stock rows are those with a
            // non-null StockDescription. For example, three rows that all repeat the same pack
            // columns and each name a stock item give a pack count of 1 and a stock count of 3.
            _stockCount = _packsV1.Where(p => p.StockDescription != null).Count();
            
            // validation for required data
            var firstRecord = _packsV1.FirstOrDefault();

            // An empty file produces no groups and no first row. The rows are dropped so that Save
            // stays disabled.
            if (_packCount == 0 || firstRecord == null)
            {
                _packsV1 = null;
                SaveCommandCanExecuteChanged();
                string warningMessage = "The file has been loaded but there are no Items found in the file.";
                RaiseNotificationRequest("CSV Validation Failed", warningMessage);
                return;
            }

            // required fields
            var missingPackDescription = false;
            var missingPackUserCode = false;
            var missingStockName = 0;
            var missingStockCode = 0;
            
            // Pack details are checked on the first row only, because version 1 repeats them on
            // every line. The pack columns of later rows are not checked.
            if (string.IsNullOrEmpty(firstRecord.PackDescription))
                missingPackDescription = true;
            if (string.IsNullOrEmpty(firstRecord.PackUserCode))
                missingPackUserCode = true;

            // A stock row must have both a name and a code, or neither. A row with only one of the
            // two counts against the missing field.
            foreach(var row in _packsV1)
            {
                if (string.IsNullOrEmpty(row.StockDescription) && !string.IsNullOrEmpty(row.StockUserCode))
                    missingStockName++;
                if (!string.IsNullOrEmpty(row.StockDescription) && string.IsNullOrEmpty(row.StockUserCode))
                    missingStockCode++;
            }

            // Any missing required value stops validation here. The loaded rows are discarded and
            // Save is re-evaluated on this path.
            if (missingPackDescription || missingPackUserCode || missingStockName > 0 || missingStockCode > 0)
            {
                _packsV1 = null;
                SaveCommandCanExecuteChanged();
                string warningMessage = "The file has been loaded but fails basic validation";
                warningMessage += System.Environment.NewLine + System.Environment.NewLine;
                if (missingPackDescription)
                    warningMessage += "Item Name is missing" +  System.Environment.NewLine;
                if (missingPackUserCode)
                    warningMessage += "Item Code is missing" +  System.Environment.NewLine;
                warningMessage += "Number of rows with missing Stock Name: " + missingStockName.ToString() +  System.Environment.NewLine;
                warningMessage += "Number of rows with missing Stock Code: " + missingStockCode.ToString() +  System.Environment.NewLine;
                
                RaiseNotificationRequest("CSV Validation Failed", warningMessage);
                return;
            }

            // uniqueness and other data checks
            var info = string.Empty;
            // More than one distinct pack group is only a warning. Validation goes on, and the
            // summary names the pack from the first row.
            if (_packCount > 1)
            {
                // we can only import one pack - so warn the validator
                info += "File has potentially multiple Items (identified by different Pack Name, Code or GIAI)." +  System.Environment.NewLine;
                info += "Only one Item may be imported per file.  All stock will be assigned to the above named Item." +  System.Environment.NewLine;
            }

            // check unique data
            var warning = string.Empty;

            // check name
            var packTest = _dispatcherService.DispatchRequest<GetPackByDescriptionRequest, PackByDescriptionResponse>(new GetPackByDescriptionRequest { Description = firstRecord.PackDescription });
            // A response with a non-empty entity id means the description is already in use. A
            // null response, or an empty id, counts as no clash.
            if (packTest != null)
            {
                if (packTest.Entity.Id != Guid.Empty)
                    warning += "Name has already been used by " + packTest.Entity.UniqueCode + " - " + packTest.Entity.UserCode +  System.Environment.NewLine; 
            }

            // check User Code
            var userCodeTest = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = firstRecord.PackUserCode });
            // The scan-code lookup can match any kind of code, so a clash is reported only when
            // the match is a pack user code.
            if (userCodeTest != null)
            {
                if (userCodeTest.EntityId != Guid.Empty && userCodeTest.ScanType == ScanValueTypeEnum.PackUserCode)
                    warning += "User Code already allocated to  " + userCodeTest.EntityUniqueCode + " - " + userCodeTest.EntityDescription +  System.Environment.NewLine; 
            }

            // check GIAI
            if(!string.IsNullOrEmpty(firstRecord.PackGIAI))
            {
                // GIAI is optional, so it is looked up only when present. Only a match of type
                // PackGIAI counts as a clash.
                var giaiTest = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = firstRecord.PackGIAI });
                if (giaiTest != null)
                {
                    if (giaiTest.EntityId != Guid.Empty && giaiTest.ScanType == ScanValueTypeEnum.PackGIAI)
                        warning += "GIAI already allocated to  " + giaiTest.EntityUniqueCode + " - " + giaiTest.EntityDescription +  System.Environment.NewLine; 
                }
            }

            // Clashes are warnings, not failures. They are appended after any multiple-pack note,
            // separated by a blank line, and the user is told a tilde will be added to the
            // duplicate values.
            if (!string.IsNullOrEmpty(warning))
            {
                if (!string.IsNullOrEmpty(info))
                    info += System.Environment.NewLine;
                info += warning;
                info += "The imported Item will have a tilde '~' value added to the duplicate value(s) to make them unique." +  System.Environment.NewLine;
            }
            
            // check max sizes
            var truncatePackData = string.Empty;
            // The earlier required-field check means PackDescription and PackUserCode are
            // non-empty here, so Length cannot be read on null. The pack fields are cut on
            // firstRecord itself, which is the first element of the list later copied into the
            // model.
            if (firstRecord.PackDescription.Length > _packDescriptionLength)
            {
                truncatePackData += "Item Name is too long" +  System.Environment.NewLine;
                firstRecord.PackDescription = firstRecord.PackDescription.Substring(0, _packDescriptionLength);
            }
            if (firstRecord.PackUserCode.Length > _packUCLength)
            {
                truncatePackData += "Item Code is too long" +  System.Environment.NewLine;
                firstRecord.PackUserCode = firstRecord.PackUserCode.Substring(0, _packUCLength);
            }
            if(!string.IsNullOrEmpty(firstRecord.PackGIAI))
            {
                if (firstRecord.PackGIAI.Length > _packGIAILength)
                {
                    truncatePackData += "Item GIAI is too long" +  System.Environment.NewLine;
                    firstRecord.PackGIAI = firstRecord.PackGIAI.Substring(0, _packGIAILength);
                }
            }
            
            // check stock values
            if (_stockCount > 0)
            {
                // Each check groups the offending rows by stock name, so a stock item repeated on
                // several rows is reported once. The code and GIAI checks also use the stock name
                // as the key shown in the message. PackItemGIAI is the stock GIAI column. A zero
                // quantity is reported but never changed.
                var stockUserCodes = _packsV1.Where(p => p.StockUserCode != null && p.StockUserCode.Length > _stockUCLength).GroupBy(p => p.StockDescription);
                var stockDescriptions = _packsV1.Where(p => p.StockDescription != null && p.StockDescription.Length > _stockDescriptionLength).GroupBy(p => p.StockDescription);
                var stockGIAIs = _packsV1.Where(p => !string.IsNullOrEmpty(p.PackItemGIAI) && p.PackItemGIAI.Length > _stockGIAILength).GroupBy(p => p.StockDescription);
                var stockQuantities = _packsV1.Where(p => !string.IsNullOrEmpty(p.StockDescription) && p.PackItemQuantity == 0).GroupBy(p => p.StockDescription);

                foreach (var s in stockDescriptions)
                {
                    truncatePackData += s.Key + ": Stock Name is too long" +  System.Environment.NewLine;
                }

                foreach (var s in stockUserCodes)
                {
                    truncatePackData += s.Key + ": Stock Code is too long" +  System.Environment.NewLine;
                }

                foreach (var s in stockGIAIs)
                {
                    truncatePackData += s.Key + ": Stock GIAI is too long" +  System.Environment.NewLine;
                }
                
                foreach (var s in stockQuantities)
                {
                    truncatePackData += s.Key + ": Stock Quantity is zero" +  System.Environment.NewLine;
                }
            }
            
            // Truncation notes are added after the other warnings. The pack fields were already
            // cut above, and the call below cuts the stock fields on every row.
            if (!string.IsNullOrEmpty(truncatePackData))
            {
                if (!string.IsNullOrEmpty(info))
                    info += System.Environment.NewLine;
                info += "Any fields listed below that are too long will be truncated" +  System.Environment.NewLine;
                info += truncatePackData;

                // reset input data to max length for processing
                TruncateInputStringsVersion1();

            }


            // show results, provide warnings (if any) and offer option to import or cancel.
            if (!string.IsNullOrEmpty(info))
            {
                // Any info text turns the result into a warning that still allows import. The
                // summary shows the pack values after truncation.
                string warningMessage = "The file has been loaded and contents validated";
                warningMessage += System.Environment.NewLine;
                warningMessage += "Item: " + firstRecord.PackDescription;
                warningMessage += System.Environment.NewLine;
                warningMessage += "Code: " + firstRecord.PackUserCode;
                warningMessage += System.Environment.NewLine;
                if (!string.IsNullOrEmpty(firstRecord.PackGIAI))
                {
                    warningMessage += "GIAI: " + firstRecord.PackGIAI;
                    warningMessage += System.Environment.NewLine;
                }
                warningMessage += "Stock Item(s) in file: " + _stockCount.ToString();
                warningMessage += System.Environment.NewLine + System.Environment.NewLine;
                warningMessage += "Please Save to create new Item.";

                warningMessage += System.Environment.NewLine + "Note the following data warnings:";
                warningMessage += System.Environment.NewLine + System.Environment.NewLine;
                warningMessage += info;
                
                // On this path SaveCommandCanExecuteChanged is handed to the notification as its
                // callback. The clean path below calls it directly after posting its message.
                RaiseNotificationRequest("CSV Validation Warning", warningMessage, () => SaveCommandCanExecuteChanged());
            }
            else
            {
                // no issues - just show message that file has loaded and pass on for processing - supply import option.
                string infoMessage = "The file has loaded and passed validation.";
                infoMessage += System.Environment.NewLine;
                infoMessage += "Item: " + firstRecord.PackDescription;
                infoMessage += System.Environment.NewLine;
                infoMessage += "Code: " + firstRecord.PackUserCode;
                infoMessage += System.Environment.NewLine;
                if(!string.IsNullOrEmpty(firstRecord.PackGIAI))
                {
                    infoMessage += "GIAI: " + firstRecord.PackGIAI;
                    infoMessage += System.Environment.NewLine;
                }
                infoMessage += "Stock Item(s) in file: " + _stockCount.ToString();
                infoMessage += System.Environment.NewLine + System.Environment.NewLine;
                infoMessage += "Please Save to create new Item";
                RaiseNotificationRequest("CSV File Loaded", infoMessage);
                SaveCommandCanExecuteChanged();
            }
        }



        // make sure all strings are limited to their column size length
        // fatal errors will have already been handled
        // this will only be acting on truncating warnings.
        private void TruncateInputStringsVersion1()
        {
            // Stock name, code and GIAI are cut in place on every row, and null values are
            // skipped. For example, a 25-character stock code keeps its first 20 characters. This
            // is only called after the fatal checks have passed, so _packsV1 is non-null here.
            foreach (var record in _packsV1)
            {
                if (record.StockDescription != null && record.StockDescription.Length > _stockDescriptionLength)
                {
                    record.StockDescription = record.StockDescription.Substring(0, _stockDescriptionLength);
                }
                if (record.StockUserCode != null && record.StockUserCode.Length > _stockUCLength)
                {
                    record.StockUserCode = record.StockUserCode.Substring(0, _stockUCLength);
                }
                if (record.PackItemGIAI != null && record.PackItemGIAI.Length > _stockGIAILength)
                {
                    record.PackItemGIAI = record.PackItemGIAI.Substring(0, _stockGIAILength);
                }
            }
        }


        /// <summary>
        /// This method validates the records loaded into _packsV2 and reports the results
        /// </summary>
        private void ValidateFileVersion2()
        {
            if (_packsV2 == null)
                return;

            // The early checks run in order, and each runs only if the previous ones passed. Only
            // the first failure is reported.
            var badFile = false; // dont process any futher if true
            
            // count packs and stock within file
            _packCount = _packsV2.Count(x => x.RowType == ImportRowTypeEnum.Pack);

            if(_packCount == 0)
            {
                badFile = true;
                string warningMessage = "The file has been loaded but there are no Items found in the file.";
                RaiseNotificationRequest("CSV Validation Failed", warningMessage);
            }

            // FirstOrDefault cannot return null here, because a pack count above zero means at
            // least one row exists. Requiring a Pack row first means no row in the file comes
            // before the first pack.
            if (!badFile && _packsV2.FirstOrDefault().RowType != ImportRowTypeEnum.Pack)
            {
                badFile = true;
                string warningMessage = "The file has been loaded but the first row is not a row type of 'Pack'.";
                RaiseNotificationRequest("CSV Validation Failed", warningMessage);
            }

            if (!badFile)
            {
                // Type is required on every row, pack rows included. Content rows parse it into an
                // enum below.
                if (_packsV2.Any(x => x.Type == null))
                {
                    badFile = true;
                    string warningMessage = "The file has missing values from the TYPE column.";
                    RaiseNotificationRequest("CSV Validation Failed", warningMessage);
                }
            }

            // A rejected file's rows are discarded, so Save cannot import them.
            if (badFile)
            {
                _packsV2 = null;
                SaveCommandCanExecuteChanged();
            }

            if(!badFile)
            {
            
            // validation for required data - needs to include content rows as well - 
                    var rowCount = 1;
                    var missingPackDescription = 0;
                    var missingPackUserCode = 0;
                    var missingPackLocation = 0;
                    var missingStockName = 0;
                    var missingStockCode = 0;
                    var missingStockQuantity = 0;
                    var missingInfoText = 0;
                    var missingFilterName = 0;
                    var missingData = false;

                    var missingDataNote = 0;
                    var missingDataNoteDetails = string.Empty;


                    // If Enum.Parse or int.Parse throws, the remaining rows are not checked, the
                    // exception is reported and the file is treated as failing validation with the
                    // counts gathered so far.
                    try
                    {
                        foreach (var record in _packsV2)
                        {
                            // rowCount starts at 1 for the header line and goes up before each row
                            // is checked, so it matches the file's line number. The first data row
                            // is reported as row 2. After the loop it equals the number of data
                            // rows plus one, and that value is shown as Rows in File.
                            rowCount++;
                            switch (record.RowType)
                            {

                                case ImportRowTypeEnum.Pack:
                                    // user code is not a required field.
                                    if (record.Name == null)
                                    {
                                        missingPackDescription++;
                                        missingData = true;
                                        // Detail lines are capped at ten across all kinds of
                                        // problem. The counters for each field keep counting every
                                        // row.
                                        if (missingDataNote < 10)
                                        {
                                            missingDataNote++;
                                            missingDataNoteDetails += System.Environment.NewLine + "Row: " + rowCount.ToString() + " - Pack Description Missing";
                                        }
                                    }
                                    // A missing pack user code only adds to the warning count and
                                    // does not fail the file.
                                    if (record.UserCode == null)
                                    {
                                        missingPackUserCode++;
                                    }
                                    // On pack rows the Info column holds the transfer point, and
                                    // it is required.
                                    if (record.InfoRow == null)
                                    {
                                        missingPackLocation++;
                                        missingData = true;
                                        if (missingDataNote < 10)
                                        {
                                            missingDataNote++;
                                            missingDataNoteDetails += System.Environment.NewLine + "Row: " + rowCount.ToString() + " - Pack Transfer Point Missing";
                                        }
                                    }

                                    break;

                                // Content rows name their kind in the Type column. Enum.Parse is
                                // case-sensitive and throws on an unknown name. That ends the loop
                                // through the catch below, and the remaining rows go unchecked.
                                case ImportRowTypeEnum.Content:
                                    // parse type into Type Enum
                                    record.TypeEnum = (ImportTypeEnum)Enum.Parse(typeof(ImportTypeEnum), record.Type);

                                    // check required content for different type rows.
                                    switch (record.TypeEnum)
                                    {

                                        // These three stock kinds need both a quantity and a name.
                                        // Their user code is optional.
                                        case ImportTypeEnum.Gauze:
                                        case ImportTypeEnum.Instrument:
                                        case ImportTypeEnum.Consumable:
                                            // all require a description and a quantity...
                                            if (record.InfoRow != null)
                                            {
                                                // int.Parse throws on a non-numeric value such as
                                                // "2x", which ends the loop in the same way.
                                                record.Quantity = int.Parse(record.InfoRow); // value is within the Info (5th) column
                                            }
                                            else
                                            {
                                                missingStockQuantity++;
                                                missingData = true;
                                                if (missingDataNote < 10)
                                                {
                                                    missingDataNote++;
                                                    missingDataNoteDetails += System.Environment.NewLine + "Row: " + rowCount.ToString() + " - Stock Quantity Missing";
                                                }
                                            }

                                            if (record.Name == null)
                                            {
                                                missingStockName++;
                                                missingData = true;
                                                if (missingDataNote < 10)
                                                {
                                                    missingDataNote++;
                                                    missingDataNoteDetails += System.Environment.NewLine + "Row: " + rowCount.ToString() + " - Stock Description Missing";
                                                }
                                            }
                                            if (record.UserCode == null)
                                            {
                                                missingStockCode++;
                                            }
                                            break;

                                        // Information rows need only the comment text, taken from
                                        // Name.
                                        case ImportTypeEnum.Information:
                                            if (record.Name == null)
                                            {
                                                missingInfoText++;
                                                missingData = true;
                                                if (missingDataNote < 10)
                                                {
                                                    missingDataNote++;
                                                    missingDataNoteDetails += System.Environment.NewLine + "Row: " + rowCount.ToString() + " - Comment Text Missing";
                                                }
                                            }
                                            break;

                                        // Any other content kind passes with no checks.
                                        default:
                                            break;
                                    }

                                    break;

                                // A Filter row without a Name fails the file but adds no detail
                                // line.
                                case ImportRowTypeEnum.Filter:
                                    if (record.Name == null)
                                    {
                                        missingFilterName++;
                                        missingData = true;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The full exception text is shown first. The summary below then reports
                        // the file as failed, using the counts gathered up to the failing row.
                        missingData = true;
                        RaiseNotificationRequest("Error", ex.ToString());
                    }

                    // Any fatal missing value stops validation here. The loaded rows are
                    // discarded and Save is re-evaluated on this path.
                    if (missingData)
                    {
                        // For example, two pack rows missing a transfer point and one content row
                        // missing its quantity give counts of 2 and 1. The message then shows
                        // three detail lines, such as "Row: 3 - Pack Transfer Point Missing".
                        _packsV2 = null;
                        SaveCommandCanExecuteChanged();
                        string warningMessage = "The file loaded but fails basic validation";
                        warningMessage += System.Environment.NewLine;
                        warningMessage += "Rows in File: " + rowCount.ToString();
                        warningMessage += System.Environment.NewLine + System.Environment.NewLine;
                        if (missingPackDescription > 0)
                            warningMessage += "Item Name is missing from " + missingPackDescription.ToString() + " rows" + System.Environment.NewLine;
                        if (missingPackLocation > 0)
                            warningMessage += "Item Transfer Point is missing from " + missingPackLocation.ToString() + " rows" + System.Environment.NewLine;
                        if (missingStockName > 0)
                            warningMessage += "Stock Name is missing from " + missingStockName.ToString() + " rows" + System.Environment.NewLine;
                        if (missingStockQuantity > 0)
                            warningMessage += "Stock Quantity is missing from " + missingStockQuantity.ToString() + " rows" + System.Environment.NewLine;
                        if(!string.IsNullOrEmpty(missingDataNoteDetails))
                            warningMessage += System.Environment.NewLine + "First " + missingDataNote.ToString() + " errors identified:" + missingDataNoteDetails;
                        RaiseNotificationRequest("CSV Validation Failed", warningMessage);
                        return;
                    }

                    // uniqueness and other data checks
                    var missingData2 = string.Empty;

                    // Missing user codes are the only non-fatal findings. They turn the summary
                    // into a warning, but the rows stay loaded and Save can still be used.
                    if (missingPackUserCode > 0)
                        missingData2 += "Item User Code is missing from " + missingPackUserCode.ToString() + " rows" + System.Environment.NewLine;
                    if (missingStockCode > 0)
                        missingData2 += "Stock User Code is missing from " + missingStockCode.ToString() + " rows" + System.Environment.NewLine;
                    // other warnings are handled on the server

                    _stockCount = _packsV2.Count(x => x.RowType == ImportRowTypeEnum.Content);

                    // The stock count for version 2 is the number of Content rows, and Information
                    // rows are included in it.
                    if (!string.IsNullOrEmpty(missingData2))
                    {
                        // some issues but not critical - user can still proceed
                        string warningMessage = "The file has been loaded and contents validated";
                        warningMessage += System.Environment.NewLine;
                        warningMessage += "Rows in File: " + rowCount.ToString();
                        warningMessage += System.Environment.NewLine;
                        warningMessage += "Items in File: " + _packCount.ToString();
                        warningMessage += System.Environment.NewLine;
                        warningMessage += "Stock Item(s) in file: " + _stockCount.ToString();
                        warningMessage += System.Environment.NewLine + System.Environment.NewLine;
                        warningMessage += "Select Import to create these Item(s)";

                        warningMessage += System.Environment.NewLine + System.Environment.NewLine + "Note the following data warnings:" + System.Environment.NewLine;
                        warningMessage += missingData2;

                        // As in version 1, the warning path hands the Save re-evaluation to the
                        // notification as a callback. The clean path calls it directly.
                        RaiseNotificationRequest("CSV Validation Warning", warningMessage, () => SaveCommandCanExecuteChanged());
                    }
                    else
                    {
                        // no issues - just show message that file has loaded and pass on for processing - supply import option.
                        string infoMessage = "The file has loaded and passed validation.";
                        infoMessage += System.Environment.NewLine;
                        infoMessage += "Rows in File: " + rowCount.ToString();
                        infoMessage += System.Environment.NewLine;
                        infoMessage += "Items in File: " + _packCount.ToString();
                        infoMessage += System.Environment.NewLine;
                        infoMessage += "Stock Item(s) in file: " + _stockCount.ToString();
                        infoMessage += System.Environment.NewLine + System.Environment.NewLine;
                        infoMessage += "Select Import to create these Item(s)";
                        RaiseNotificationRequest("CSV File Loaded", infoMessage);
                        SaveCommandCanExecuteChanged();
                    }

                   
                }

        }

        #region AddEditRecord

        /// <summary>
        /// Gives the base class an empty model. The file rows are attached only in
        /// SetModelInfoBeforeSave.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new ImportCSVPackDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Loads the transfer points of this site, one of which a version 1 file is imported into.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Queues the transfer point request with the base init actions. SetTransferPoints
            // receives the result.
            AddAsyncInitAction(callback => _dataService.GetAllTransferPointsByDefaultSite(callback, false), SetTransferPoints);
        }

        /// <summary>
        /// The body is empty, because this screen has no existing record to load for editing.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            
        }


        /// <summary>
        /// This is the permission this screen reports to the base class for saving.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PackImport;
        }

        /// <summary>
        /// Version 1 also needs a transfer point chosen on screen. Version 2 takes transfer
        /// points from the file, so loaded rows are enough.
        /// </summary>
        public override bool CanSave()
        {
            // Version 1 needs loaded rows plus a non-empty transfer point id. Version 2 needs only
            // loaded rows. If both flags were true, either condition would allow saving. If
            // neither is set, this returns false.
            if(base.CanSave())
            {
                if (_isVersionOne && _packsV1 != null)
                {
                    if (Model.ImportTransferPointId.HasValue && Model.ImportTransferPointId.Value != Guid.Empty)
                        return true;
                }
                if(_isVersionTwo)
                {
                    if (_packsV2 != null)
                        return true;
                }

            }
            return false;
        }


        /// <summary>
        /// The loaded rows are copied into the model first, and then the whole model is sent. When
        /// the response arrives, the caller is given the same model, and the response's
        /// AddedPackIds go out on PackImportEvent.
        /// </summary>
        protected override void DispatchSaveRequest(Action<ImportCSVPackDTO> onSaved)
        {
            SetModelInfoBeforeSave();

            DataService.DispatchRequest<SaveImportCSVPacksRequest, ImportPacksResponse>(
                new SaveImportCSVPacksRequest { ImportPack = Model },
                delegate(ImportPacksResponse response)
                {
                    // inform calling viewmodel of the response
                    onSaved.Invoke(Model);

                    // publish the results for Scan Sync
                    EventAggregator.GetEvent<Client.Infrastructure.Events.PackImportEvent>().Publish(response.AddedPackIds);
                }
                );
        }

        #endregion

        private void SetModelInfoBeforeSave()
        {
            // Only the rows of the active version are attached, tagged with version number 1 or 2.
            // Save is enabled only when CanSave finds those rows non-null. ToList would throw on a
            // null source.
            if (_isVersionOne)
            {
                Model.ImportFileVersion = 1;
                Model.PacksV1 = new List<ImportCSVPackV1DTO>();
                Model.PacksV1 = _packsV1.ToList();
            }
            else if (_isVersionTwo)
            {
                Model.ImportFileVersion = 2;
                Model.PacksV2 = new List<ImportCSVPackV2DTO>();
                Model.PacksV2 = _packsV2.ToList();
            }
        }

        private void SetTransferPoints(IList<ForeignKeyItem> list)
        {
            // The whole collection is replaced so that the TransferPoints change notification
            // fires. Items are ordered by Description.
            TransferPoints = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }
    }
}
