/*
 * Lets the user pick a CSV file of stock items, checks it against one of two column layouts, turns
 * its rows into DTO lists on the model, and sends the model in a save request. OpenFile clears
 * earlier state, shows a file dialog and passes the chosen path to ReadFile. ReadFile checks the
 * column count of the first non-empty line, parses the file with LINQtoCSV and hands the records
 * to ValidateStock1 or ValidateStock2. These either report missing fields or fill the list for
 * their version, null the other list and ask for confirmation. Changing the header flag or the
 * version re-reads a loaded file, and CanSave decides from the version flags and lists whether
 * Save is enabled.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using LINQtoCSV;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Win32;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.TransferObjects.Stock;

    /// <summary>
    /// ViewModel for importing stock items from a CSV file
    /// </summary>
    [Export(typeof(IImportCSVStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class ImportCSVStockViewModel : AddEditViewModel<ImportCSVStockDTO>, IImportCSVStockViewModel
    {
        /// <summary>
        /// Ignore first row of file
        /// </summary>
        private bool ignoreHeaderRow;

        /// <summary>
        /// Full filename to import
        /// </summary>
        private string fileName;

        /// <summary>
        /// variable to Product Code Setting
        /// </summary>
        private bool productCodeRequired;

        /// <summary>
        /// Source of the StockItemRequiresProductCode setting that InitViewData copies into
        /// productCodeRequired; set only by the constructor.
        /// </summary>
        private readonly ISettingsService settingsService = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportCSVStockViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ImportCSVStockViewModel(ISettingsService settingsService)
        { 
            this.settingsService = settingsService;                        
        }

        /// <summary>
        /// Gets or sets whether file contains a header row
        /// </summary>
        public bool IgnoreHeaderRow
        {
            get
            {
                return ignoreHeaderRow;
            }

            set
            {
                // The equality guard keeps a repeated assignment of the same value from re-reading
                // the file.
                if (this.ignoreHeaderRow != value)
                {
                    this.ignoreHeaderRow = value;
                    this.RaisePropertyChanged(() => this.IgnoreHeaderRow);

                    // Check if we should re-validate the file as it's been loaded
                    if (!string.IsNullOrWhiteSpace(this.FileName))
                    {
                        // Re-reading is needed because this flag decides whether ValidateStock1/2
                        // drop the first parsed record, so the existing list may hold the wrong
                        // rows; unlike the version setters, this re-reads even when a list is
                        // already loaded.
                        this.ReadFile(this.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets full filename to import
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                // Setting the name only raises change notification; reading the file is a separate
                // ReadFile call made by OpenFile.
                if (this.fileName != value)
                {
                    this.fileName = value;
                    this.RaisePropertyChanged(() => this.FileName);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is file version 1
        /// </summary>
        public bool IsFileVersion1
        {
            get
            {
                // The version flags live on the Model, so they travel with the save request and
                // are reset whenever CreateDefaultModel replaces the Model.
                return this.Model.IsFileVersion1;
            }

            set
            {
                if (this.Model.IsFileVersion1 != value)
                {
                    this.Model.IsFileVersion1 = value;
                    this.RaisePropertyChanged(() => this.IsFileVersion1);
                    // Re-reads only when a file is loaded and the selected version has no list
                    // yet, see CheckForRevalidationOfFile.
                    this.CheckForRevalidationOfFile();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is file version 2
        /// </summary>
        public bool IsFileVersion2
        {
            get
            {
                return this.Model.IsFileVersion2;
            }

            set
            {
                if (this.Model.IsFileVersion2 != value)
                {
                    this.Model.IsFileVersion2 = value;
                    this.RaisePropertyChanged(() => this.IsFileVersion2);
                    this.CheckForRevalidationOfFile();
                }
            }
        }

        /// <summary>
        /// Gets the command to open CSV Stock Import file
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                // A new DelegateCommand is built each time the property is read.
                return new DelegateCommand(OpenFile);
            }
        }

        /// <summary>
        /// Opens the selected CSV Stock import file
        /// </summary>
        public void OpenFile()
        {
            // Clearing the name and both lists before the dialog means a cancelled dialog leaves
            // nothing loaded, so CanSave returns false; SaveCommandCanExecuteChanged tells the UI
            // to query CanSave again.
            this.FileName = string.Empty;
            this.Model.StockVersion1List = null;
            this.Model.StockVersion2List = null;
            this.SaveCommandCanExecuteChanged();
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false; // Only allow selecting of 1 file at a time
            dialog.Filter = "Document Files(*.CSV))|*.csv";
                            
            var showResult = dialog.ShowDialog();

            // ShowDialog returns bool?; both null and false are treated as a cancel.
            if (showResult.GetValueOrDefault(false))
            {
                // The name is stored before reading so later flag changes can re-read it; ReadFile
                // clears it again if the read fails.
                this.FileName = dialog.FileName;
                this.ReadFile(dialog.FileName);
            }
        }
        
        /// <summary>
        /// Two-stage check: a quick column count on the raw text, then a typed parse and field
        /// validation. Every failure, including exceptions thrown by ValidateStock1/2, ends in one
        /// of the catch blocks, which shows a notification and clears FileName.
        /// </summary>
        private void ReadFile(string filePath)
        { 
            // Attempt to read the file to see if it passes basic validation
            const int numberOfErrorsToReturn = 10;
            try
            {
                // Uses the first non-empty line; a plain Split on commas gives the count, e.g.
                // "a,b,c,d,e,f" has five commas and yields 6.
                var firstItem = File.ReadLines(filePath).FirstOrDefault(line => !string.IsNullOrEmpty(line));
                if (firstItem != null)
                {
                    var fieldsInFile = firstItem.Split(',').Length;
                    // Any state other than IsFileVersion1 is checked as version 2; 6 and 18 match
                    // the FieldIndex ranges of ImportCSVStockV1 and ImportCSVStockV2.
                    var expectedFieldsInFile = this.IsFileVersion1 ? 6 : 18;
                    if (fieldsInFile != expectedFieldsInFile)
                    {
                        var error = new StringBuilder();
                        error.AppendFormat("The file does not contain the expected number of columns.{0}", Environment.NewLine);
                        error.AppendFormat("The file has {0} columns when {1} were expected.{2}", fieldsInFile, expectedFieldsInFile, Environment.NewLine);
                        error.Append("Please check you have the right file or selected the correct format version");
                        // This plain Exception, like the empty-file one below, is caught by the
                        // general catch and shown under "The file has an error".
                        throw new Exception(error.ToString());
                    }
                }
                else
                {
                    throw new Exception("The file is empty." + Environment.NewLine + "Please check the selected file");
                }

                // FirstLineHasColumnNames is false, so a header line is parsed as data and later
                // removed by ValidateStock1/2 when IgnoreHeaderRow is set.
                // UseFieldIndexForReadingData maps columns to properties by their FieldIndex, and
                // MaximumNbrExceptions limits how many row errors are collected into the
                // AggregatedException handled below.
                var fileConfig = new CsvFileDescription
                {
                    SeparatorChar = ',',
                    IgnoreUnknownColumns = true,
                    UseFieldIndexForReadingData = true,
                    FirstLineHasColumnNames = false,
                    EnforceCsvColumnAttribute = true,
                    MaximumNbrExceptions = numberOfErrorsToReturn
                };

                // Create csv context to use for file
                var csvContext = new CsvContext();

                // Load the file and return required list
                if (this.IsFileVersion1)
                {
                    // Check for correct version of file
                    List<ImportCSVStockV1> stockCheck = csvContext.Read<ImportCSVStockV1>(filePath, fileConfig).ToList();

                    // Validate the new file
                    this.ValidateStock1(stockCheck);
                }
                else
                {
                    // Check for correct version of file
                    List<ImportCSVStockV2> stockCheck = csvContext.Read<ImportCSVStockV2>(filePath, fileConfig).ToList();

                    // Validate the new file
                    this.ValidateStock2(stockCheck);
                }
            }
            catch (IOException ex)
            {
                // Covers file access failures; clearing FileName stops later flag changes from
                // trying to re-read the same path.
                this.RaiseNotificationRequest("CSV File Load Error", "Error reading file: " + ex.Message);
                this.FileName = string.Empty;
            }
            catch (AggregatedException ex)
            {
                // Builds one message that lists every inner exception collected by LINQtoCSV.
                var message = new StringBuilder();
                if (ex.m_InnerExceptionsList.Count > 0)
                {
                    message.AppendFormat("The file contains {0} errors. The first {1} are displayed below:", ex.m_InnerExceptionsList.Count, numberOfErrorsToReturn);
                    foreach (Exception innerException in ex.m_InnerExceptionsList)
                    {
                        // The exact type comparison sends subclasses of these exceptions to the
                        // generic branch; line number, field name and value are read from each
                        // exception's Data dictionary.
                        if (innerException.GetType() == typeof(MissingRequiredFieldException))
                        {
                            MissingRequiredFieldException missingRequiredFieldException = innerException as MissingRequiredFieldException;
                            message.AppendFormat("{0}Missing required information on line {1} field {2}", Environment.NewLine, Convert.ToInt32(missingRequiredFieldException.Data["LineNbr"]), Convert.ToString(missingRequiredFieldException.Data["FieldName"]));
                        }
                        else if (innerException.GetType() == typeof(WrongDataFormatException))
                        {
                            WrongDataFormatException wrongDataFormatException = innerException as WrongDataFormatException;
                            message.AppendFormat("{0}Wrong data format on line {1} field {2} value {3}", Environment.NewLine, Convert.ToInt32(wrongDataFormatException.Data["LineNbr"]), Convert.ToString(wrongDataFormatException.Data["FieldName"]), Convert.ToString(wrongDataFormatException.Data["FieldValue"]));
                        }
                        else
                        {
                            message.AppendFormat("{0}error {1}", Environment.NewLine, innerException.Message);
                        }
                    }
                }
                else
                {
                    // Should never get here, as no exceptions mean no exception was thrown
                    message.AppendFormat("The file has an error:{0}{0}{1}", Environment.NewLine, ex.Message);
                }

                this.RaiseNotificationRequest("CSV File Load Error", message.ToString());
                this.FileName = string.Empty;
            }
            catch (Exception ex)
            {
                // Catches the column-count and empty-file exceptions thrown above, along with any
                // other failure raised during parsing or validation.
                this.RaiseNotificationRequest("CSV File Load Error", string.Format("The file has an error:{0}{0}{1}", Environment.NewLine, ex.Message));
                this.FileName = string.Empty;
            }
        }

        /// <summary>
        /// Called by the version setters. Because a successful validation nulls the other version's
        /// list, at most one list is filled; switching from a loaded version 1 file to version 2
        /// finds StockVersion2List null and re-reads the file with the 18-column check.
        /// </summary>
        private void CheckForRevalidationOfFile()
        { 
            // Check if we should re-validate the file as it's been loaded
            if (!string.IsNullOrWhiteSpace(this.FileName))
            {
                // Check we don't have a version1 list (and we are version 1) or that we don't have a version2 list (and we are version 2)
                if ((this.IsFileVersion1 && this.Model.StockVersion1List == null) 
                    || (this.IsFileVersion2 && this.Model.StockVersion2List == null))
                {
                    this.ReadFile(this.FileName);
                }
            }
        }

        /// <summary>
        /// Validation failures here are reported without clearing FileName or changing the model
        /// lists; only a file that passes every check replaces StockVersion1List.
        /// </summary>
        private void ValidateStock1(List<ImportCSVStockV1> stockList)
        { 
            // Skip validation if we have nothing to validate
            if (stockList == null)
            {
                return;
            }

            // Ignore first row if checked
            if (this.IgnoreHeaderRow)
            {
                // Drops the first parsed record as the header; on an empty list First throws and
                // the exception reaches ReadFile's general catch.
                stockList.Remove(stockList.First());
            }
        
            // Check we have content in file
            if (stockList.Count == 0)
            {
                // Reached when the file has no records, or when the header was its only row.
                var error = "The file has been loaded but there are no valid records found in the file.";
                this.RaiseNotificationRequest("CSV Validation Failed", error);
                return;
            }

            // Check all rows are valid. All columns are present and business rules are checked
            int missingDescriptions = stockList.Count(x => string.IsNullOrEmpty(x.Description));
            // Barcodes are counted only when the setting read in InitViewData requires a product
            // code; otherwise this stays 0 and never blocks the import.
            int missingBarcodes = this.productCodeRequired ? stockList.Count(x => string.IsNullOrEmpty(x.ProductBarcode)) : 0;

            if (missingDescriptions > 0 || missingBarcodes > 0)
            {
                StringBuilder error = new StringBuilder();
                error.AppendFormat("The file has been loaded but fails basic validation{0}", Environment.NewLine);

                // Chooses singular or plural wording, e.g. 3 blanks give "3 records have missing
                // descriptions".
                if (missingDescriptions == 1)
                {
                    error.AppendFormat("{0}1 record has a missing description", Environment.NewLine);
                }
                else if (missingDescriptions > 1)
                {
                    error.AppendFormat("{0}{1} records have missing descriptions", Environment.NewLine, missingDescriptions);
                }

                if (missingBarcodes  == 1)
                {
                    error.AppendFormat("{0}1 record has a missing product barcode", Environment.NewLine);
                }
                else if (missingBarcodes  > 1)
                {
                    error.AppendFormat("{0}{1} records have missing product barcodes", Environment.NewLine, missingBarcodes);
                }

                this.RaiseNotificationRequest("CSV Validation Failed", error.ToString());
                return;
            }           

            // Save version 1 file to model
            Model.StockVersion1List = new List<ImportCSVStockVersion1DTO>();
            // Keeps only one version's list filled; CanSave and CheckForRevalidationOfFile rely on
            // this.
            Model.StockVersion2List = null;
            foreach (ImportCSVStockV1 item in stockList)
            {
                ImportCSVStockVersion1DTO newItem = new ImportCSVStockVersion1DTO()
                {
                    Description = item.Description,
                    ProductBarcode = item.ProductBarcode,
                    StockType = item.StockType,
                    Supplier = item.Supplier,
                    GS1Code = item.GS1Code
                };

                // Handle conversion of number values
                decimal caseCost = 0;
                // A failed parse leaves caseCost at 0, so "abc" or an empty cell imports as 0;
                // parsing follows the current culture.
                decimal.TryParse(item.CaseCost, out caseCost);
                newItem.CaseCost = caseCost;

                // Add to model
                Model.StockVersion1List.Add(newItem);
            }

            // The confirmation callback refreshes the Save command, so Save is enabled once the
            // user acknowledges the message.
            this.ConfirmFileToSave();
        }

        /// <summary>
        /// Same flow as ValidateStock1, but area, level 1 location and quantity are always
        /// required, and barcodes only when the setting demands them.
        /// </summary>
        private void ValidateStock2(List<ImportCSVStockV2> stockList)
        { 
            // Skip validation if we have nothing to validate
            if (stockList == null)
            {
                return;
            }

            // Ignore first row if checked
            if (this.IgnoreHeaderRow)
            {
                // Same header removal as in ValidateStock1, with the same exception on an empty
                // list.
                stockList.Remove(stockList.First());
            }

            // Check we have content in file
            if (stockList.Count == 0)
            {
                var error = "The file has been loaded but there are no valid records found in the file.";
                this.RaiseNotificationRequest("CSV Validation Failed", error);
                return;
            }

            // Check all rows are valid. All columns are present and business rules are checked
            int missingDescriptions = stockList.Count(x => string.IsNullOrEmpty(x.Description));
            int missingBarcodes = this.productCodeRequired ? stockList.Count(x => string.IsNullOrEmpty(x.ProductBarcode)) : 0;
            int missingAreaLocation = stockList.Count(x => string.IsNullOrEmpty(x.AreaName));
            int missingStoreLocationLevel1 = stockList.Count(x => string.IsNullOrEmpty(x.StoreLocationLevel1));
            // Quantity is only checked for being blank; a non-numeric value passes here and
            // becomes 0 when converted below.
            int missingQuantity = stockList.Count(x => string.IsNullOrEmpty(x.Quantity));

            // Any single missing count rejects the whole file, and every failing category is
            // listed in one message.
            if (missingDescriptions > 0 || missingBarcodes > 0 || missingAreaLocation > 0 || missingStoreLocationLevel1 > 0 || missingQuantity > 0)
            {
                StringBuilder error = new StringBuilder();
                error.AppendFormat("The file has been loaded but fails basic validation{0}", Environment.NewLine);

                if (missingDescriptions == 1)
                {
                    error.AppendFormat("{0}1 record has a missing description", Environment.NewLine);
                }
                else if (missingDescriptions > 1)
                {
                    error.AppendFormat("{0}{1} records have missing descriptions", Environment.NewLine, missingDescriptions);
                }
                
                if (missingBarcodes  == 1)
                {
                    error.AppendFormat("{0}1 record has a missing product barcode", Environment.NewLine);
                }
                else if (missingBarcodes  > 1)
                {
                    error.AppendFormat("{0}{1} records have missing product barcodes", Environment.NewLine, missingBarcodes);
                }

                if (missingAreaLocation  == 1)
                {
                    error.AppendFormat("{0}1 record has a missing area location", Environment.NewLine);
                }
                else if (missingAreaLocation  > 1)
                {
                    error.AppendFormat("{0}{1} records have missing area locations", Environment.NewLine, missingAreaLocation);
                }

                if (missingStoreLocationLevel1  == 1)
                {
                    error.AppendFormat("{0}1 record has a missing level 1 (room) location", Environment.NewLine);
                }
                else if (missingStoreLocationLevel1  > 1)
                {
                    error.AppendFormat("{0}{1} records have missing level 1 (room) locations", Environment.NewLine, missingStoreLocationLevel1);
                }

                if (missingQuantity  == 1)
                {
                    error.AppendFormat("{0}1 record has no quantity set", Environment.NewLine);
                }
                else if (missingQuantity  > 1)
                {
                    error.AppendFormat("{0}{1} records have no quantity set", Environment.NewLine, missingQuantity);
                }

                this.RaiseNotificationRequest("CSV Validation Failed", error.ToString());
                return;
            }           

            // Save version 2 file to model
            Model.StockVersion2List = new List<ImportCSVStockVersion2DTO>();
            // Clears the version 1 list so only one version's list stays filled.
            Model.StockVersion1List = null;
            foreach (ImportCSVStockV2 item in stockList)
            {
                ImportCSVStockVersion2DTO newItem = new ImportCSVStockVersion2DTO()
                {
                    StockType = item.StockType,
                    Description = item.Description,
                    GS1Code = item.GS1Code,
                    Manufacturer = item.Manufacturer,
                    Supplier = item.Supplier,
                    SupplierSKU = item.SupplierSKU,
                    ProductBarcode = item.ProductBarcode,
                    AreaLocation = item.AreaName,
                    StoreLocationLevel1 = item.StoreLocationLevel1,
                    StoreLocationLevel2 = item.StoreLocationLevel2,
                    StoreLocationLevel3 = item.StoreLocationLevel3
                };

                // Handle conversion of number values
                int minimumStockLevel;
                // Unparsable numbers fall back to defaults: minimum stock 1, shelf life 12, case
                // quantity 1, quantity 0 and case cost 0.
                if (int.TryParse(item.MinimumStockLevel, out minimumStockLevel))
                {
                    newItem.MinimumStockLevel = minimumStockLevel;
                }
                else
                {
                    newItem.MinimumStockLevel = 1;
                }

                int maximumStockLevel;
                // No fallback here: a blank or non-numeric maximum leaves whatever value the new
                // DTO holds.
                if (int.TryParse(item.MaximumStockLevel, out maximumStockLevel))
                {
                    newItem.MaximumStockLevel = maximumStockLevel;
                }

                int shelfLife;
                if (int.TryParse(item.ShelfLife, out shelfLife))
                {
                    newItem.ShelfLife = shelfLife;
                }
                else
                {
                    newItem.ShelfLife = 12;
                }

                int caseQuantity;
                if (int.TryParse(item.CaseQuantity, out caseQuantity))
                {
                    newItem.CaseQuantity = caseQuantity;
                }
                else
                {
                    newItem.CaseQuantity = 1;
                }

                int quantity;
                // int.TryParse accepts only whole numbers, so "5" gives 5 while "5.0" fails and
                // gives 0.
                if (int.TryParse(item.Quantity, out quantity))
                {
                    newItem.Quantity = quantity;
                }
                else
                {
                    newItem.Quantity = 0;
                }

                decimal caseCost;
                if (decimal.TryParse(item.CaseCost, out caseCost))
                {
                    newItem.CaseCost = caseCost;
                }
                else
                {
                    newItem.CaseCost = 0;
                }

                decimal unitCost;
                // As with the maximum stock level, a failed parse leaves the DTO's own value for
                // UnitCost.
                if (decimal.TryParse(item.UnitCost, out unitCost))
                {
                    newItem.UnitCost = unitCost;
                }

                // Add to model
                Model.StockVersion2List.Add(newItem);
            }

            this.ConfirmFileToSave();
        }

        /// <summary>
        /// The callback passed with the notification is what refreshes the Save command's state.
        /// </summary>
        private void ConfirmFileToSave()
        { 
            // Show warning message to confirm import actions
            var message = new StringBuilder();
            message.AppendFormat("File has passed basic validation and can be imported.{0}{0}", Environment.NewLine);
            message.AppendLine("Any duplicated records will have a tilde '~' character added to make them unique during the import.");
            message.AppendLine("Any fields that are too long will be truncated.");

            this.RaiseNotificationRequest("CSV Validation Warning", message.ToString(), () => this.SaveCommandCanExecuteChanged());
        }

        #region Overridden methods
        /// <summary>
        /// Creates a default Model
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // A fresh DTO drops both lists and resets the version flags stored on the model.
            this.Model = new ImportCSVStockDTO();
        }

        /// <summary>
        /// Initializes the View data.
        /// </summary>
        protected override void InitViewData()
        {
            // These setters raise change notifications and would re-read the file if FileName were
            // set.
            this.IgnoreHeaderRow = false;
            this.IsFileVersion1 = true;
            this.IsFileVersion2 = false;
            base.InitViewData();
            // Read once per initialisation; ValidateStock1/2 use it to decide whether blank
            // barcodes count as failures.
            this.productCodeRequired = this.settingsService.GetBooleanSetting(SettingEnum.StockItemRequiresProductCode);
        }

        /// <summary>
        /// Fires every time the view is navigated to
        /// </summary>
        /// <param name="navigationContext">Navigation event args</param>
        /// <param name="callback">Callback to be invoked on view navigated</param>
        public override void OnNavigatedToView(
           NavigationContext navigationContext,
           Action callback)
        {
            // FileName is cleared before the model is replaced, so the version setters find no
            // file to re-read.
            this.FileName = string.Empty;
            this.CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Called to check whether we can save
        /// </summary>
        /// <returns>A value indicating whether can save.</returns>
        public override bool CanSave()
        {
            if (this.Model != null)
            {
                // The flag and a non-empty list must belong to the same version, e.g. a loaded
                // version 1 list with IsFileVersion1 false does not enable Save.
                if ((this.Model.IsFileVersion1 && this.Model.StockVersion1List != null && this.Model.StockVersion1List.Any()) 
                    || (this.Model.IsFileVersion2 && this.Model.StockVersion2List != null && this.Model.StockVersion2List.Any()))
                {
                    // Check the user has permission to perform save operation
                    return this.AuthorizationService.HasPermission(PermissionEnum.ImportStock);
                }
            }

            return false;
        }

        /// <summary>
        /// When overridden in a derived class, calls the relevant service operation to perform the save
        /// </summary>
        /// <param name="onSaved">Callback to fire after save has completed</param>
        protected override void DispatchSaveRequest(Action<ImportCSVStockDTO> onSaved)
        {
            // The whole Model is sent, including both version flags and both lists, one of which
            // is null.
            this.DataService.DispatchRequest<SaveImportCSVStocksRequest, ImportStocksResponse>(
                new SaveImportCSVStocksRequest { ImportInfo = Model },
                response =>
                {
                    // The callback receives a new empty DTO rather than the model that was sent;
                    // the added stock ids are then published for other modules.
                    onSaved(new ImportCSVStockDTO());

                    // Publish event so we can refresh data in other modules
                    this.EventAggregator.GetEvent<StockImportEvent>().Publish(response.AddedStockIds);
                });
        }
        #endregion
    }

    /// <summary>
    /// Stock import file version 1 class
    /// </summary>
    public class ImportCSVStockV1
    {
        /// <summary>
        /// Columns are matched by position because ReadFile sets UseFieldIndexForReadingData;
        /// indexes 1 to 6 match the 6 columns ReadFile expects for version 1.
        /// </summary>
        [CsvColumn(FieldIndex = 1)]
        public string ProductBarcode { get; set; }

        [CsvColumn(FieldIndex = 2)]
        public string Description { get; set; }

        [CsvColumn(FieldIndex = 3)]
        public string StockType { get; set; }

        [CsvColumn(FieldIndex = 4)]
        public string GS1Code { get; set; }

        [CsvColumn(FieldIndex = 5)]
        public string Supplier { get; set; }

        [CsvColumn(FieldIndex = 6)]
        public string CaseCost { get; set; }
    }

    /// <summary>
    /// Stock import file version 2 class
    /// </summary>
    public class ImportCSVStockV2
    {
        /// <summary>
        /// Indexes 1 to 18 match the 18 columns ReadFile expects for any non-version-1 file.
        /// </summary>
        [CsvColumn(FieldIndex = 1)]
        public string StockType { get; set; }

        [CsvColumn(FieldIndex = 2)]
        public string Description { get; set; }

        [CsvColumn(FieldIndex = 3)]
        public string GS1Code { get; set; }

        [CsvColumn(FieldIndex = 4)]
        public string Manufacturer { get; set; }

        [CsvColumn(FieldIndex = 5)]
        public string Supplier { get; set; }

        [CsvColumn(FieldIndex = 6)]
        public string SupplierSKU { get; set; }

        [CsvColumn(FieldIndex = 7)]
        public string ProductBarcode { get; set; }

        [CsvColumn(FieldIndex = 8)]
        public string MinimumStockLevel { get; set; }

        [CsvColumn(FieldIndex = 9)]
        public string MaximumStockLevel { get; set; }

        [CsvColumn(FieldIndex = 10)]
        public string ShelfLife { get; set; }

        [CsvColumn(FieldIndex = 11)]
        public string CaseCost { get; set; }

        [CsvColumn(FieldIndex = 12)]
        public string UnitCost { get; set; }

        [CsvColumn(FieldIndex = 13)]
        public string CaseQuantity { get; set; }

        [CsvColumn(FieldIndex = 14)]
        public string AreaName { get; set; }

        [CsvColumn(FieldIndex = 15)]
        public string StoreLocationLevel1 { get; set; }
        
        [CsvColumn(FieldIndex = 16)]
        public string StoreLocationLevel2 { get; set; }

        [CsvColumn(FieldIndex = 17)]
        public string StoreLocationLevel3 { get; set; }

        /// <summary>
        /// The last column; ValidateStock2 rejects rows where it is blank.
        /// </summary>
        [CsvColumn(FieldIndex = 18)]
        public string Quantity { get; set; }
    }
}
