/*
 * Runs a licence request check and reply. The user picks a JSON request file, its fields are
 * copied into display properties and into the ModuleLicenceRequestDTO model, and the model is sent
 * to the data service for validation. A successful reply replaces the model and sets the key
 * values and the per-field match flags. The licence generation request then sends the model and
 * the valid period, and the returned key is written to a JSON response file. ResetFileDetails must
 * run before each file is read, because reading writes into Model.Module, which the reset creates.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive = false lets Prism remove the view from
    /// its region when it is navigated away from.
    /// </summary>
    [Export(typeof(ISiteLocationModuleLicenceValidateViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationModuleLicenceValidateViewModel : ViewModelWithModel<ModuleLicenceRequestDTO>, ISiteLocationModuleLicenceValidateViewModel
    {
        /// <summary>
        /// Both commands are built once in the constructor and exposed through the ICommand
        /// properties below, with no can-execute check, so they can always be invoked.
        /// </summary>
        private DelegateCommand _generateFileCommand;
        private DelegateCommand _selectFileCommand;

        /// <summary>
        /// Match flags filled from the validation reply in CheckMatchingValues; GenerateLicenceFile
        /// reads all three to decide whether to ask for confirmation.
        /// </summary>
        private string _fileName;
        private bool _isModuleFieldValid;
        private bool _isCurrentLicenceFieldValid;
        private bool _isRequestedLicenceFieldValid;
        /// <summary>
        /// Raw values as read from the request file, kept as strings so "Unlimited" is shown as
        /// written.
        /// </summary>
        private string _fileSiteName;
        private string _fileModuleName;
        private string _fileCurrentLicences;
        private string _fileRequestedLicences;
        /// <summary>
        /// Values returned by the validation service, shown beside the file values for comparison;
        /// the licence counts are turned back into text by ConvertUnrestrictedLicences.
        /// </summary>
        private string _keyModuleName;
        private string _keyCurrentLicences;
        private string _keyRequestedLicences;
        /// <summary>
        /// Sent with the generation request; OnNavigatedToView sets it to 30 each time the view is
        /// shown.
        /// </summary>
        private int _keyValidPeriod;
        private bool isUnrestrictedOperators;

        [ImportingConstructor]
        public SiteLocationModuleLicenceValidateViewModel()
        {
            _generateFileCommand = new DelegateCommand(GenerateLicenceFile);
            _selectFileCommand = new DelegateCommand(OpenFile);
        }

        public ICommand GenerateFileCommand
            => _generateFileCommand;

        public ICommand SelectFileCommand
            => _selectFileCommand;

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

        public bool IsModuleFieldValid
        {
            get { return _isModuleFieldValid; }
            set
            {
                if (_isModuleFieldValid != value)
                {
                    _isModuleFieldValid = value;
                    RaisePropertyChanged(() => IsModuleFieldValid);
                }
            }
        }

        public bool IsCurrentLicenceFieldValid
        {
            get { return _isCurrentLicenceFieldValid; }
            set
            {
                if (_isCurrentLicenceFieldValid != value)
                {
                    _isCurrentLicenceFieldValid = value;
                    RaisePropertyChanged(() => IsCurrentLicenceFieldValid);
                }
            }
        }

        public bool IsRequestedLicenceFieldValid
        {
            get { return _isRequestedLicenceFieldValid; }
            set
            {
                if (_isRequestedLicenceFieldValid != value)
                {
                    _isRequestedLicenceFieldValid = value;
                    RaisePropertyChanged(() => IsRequestedLicenceFieldValid);
                }
            }
        }

        public string FileSiteName
        {
            get { return _fileSiteName; }
            set
            {
                if (_fileSiteName != value)
                {
                    _fileSiteName = value;
                    RaisePropertyChanged(() => FileSiteName);
                }
            }
        }

        public string FileModuleName
        {
            get { return _fileModuleName; }
            set
            {
                if (_fileModuleName != value)
                {
                    _fileModuleName = value;
                    RaisePropertyChanged(() => FileModuleName);
                }
            }
        }

        public string FileCurrentLicences
        {
            get { return _fileCurrentLicences; }
            set
            {
                if (_fileCurrentLicences != value)
                {
                    _fileCurrentLicences = value;
                    RaisePropertyChanged(() => FileCurrentLicences);
                }
            }
        }

        public string FileRequestedLicences
        {
            get { return _fileRequestedLicences; }
            set
            {
                if (_fileRequestedLicences != value)
                {
                    _fileRequestedLicences = value;
                    RaisePropertyChanged(() => FileRequestedLicences);
                }
            }
        }

        public string KeyModuleName
        {
            get { return _keyModuleName; }
            set
            {
                if (_keyModuleName != value)
                {
                    _keyModuleName = value;
                    RaisePropertyChanged(() => KeyModuleName);
                }
            }
        }

        public string KeyCurrentLicences
        {
            get { return _keyCurrentLicences; }
            set
            {
                if (_keyCurrentLicences != value)
                {
                    _keyCurrentLicences = value;
                    RaisePropertyChanged(() => KeyCurrentLicences);
                }
            }
        }

        public string KeyRequestedLicences
        {
            get { return _keyRequestedLicences; }
            set
            {
                if (_keyRequestedLicences != value)
                {
                    _keyRequestedLicences = value;
                    RaisePropertyChanged(() => KeyRequestedLicences);
                }
            }
        }

        public bool IsUnrestrictedOperators
        {
            get { return isUnrestrictedOperators; }
            set
            {
                if (isUnrestrictedOperators != value)
                {
                    isUnrestrictedOperators = value;
                    RaisePropertyChanged(() => IsUnrestrictedOperators);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this reads and writes the model directly, so replacing
        /// Model changes its value without raising a change notification here.
        /// </summary>
        public int ApprovedOperators
        {
            get
            {
                return Model.ApprovedOperators;
            }
            set
            {
                if (Model.ApprovedOperators != value)
                {
                    Model.ApprovedOperators = value;
                    RaisePropertyChanged(() => ApprovedOperators);
                }
            }
        }

        public int KeyValidPeriod
        {
            get { return _keyValidPeriod; }
            set
            {
                if (_keyValidPeriod != value)
                {
                    _keyValidPeriod = value;
                    RaisePropertyChanged(() => KeyValidPeriod);
                }
            }
        }

        public void OpenFile()
        {
            OpenFileDialog opf = new OpenFileDialog();
            opf.Multiselect = false;
            opf.Filter = "JSON Files(*.JSON))|*.json";

            // ShowDialog returns a nullable bool, so the comparison to true treats both Cancel and
            // a null result as no selection.
            if (opf.ShowDialog() == true)
            {
                // Ensure there are no lingering values
                ResetFileDetails();

                // Store Filename
                FileName = opf.FileName;

                // Read File
                using (StreamReader sr = new StreamReader(opf.FileName))
                {
                    // The whole file is read as a flat map of string keys to string values. Keys
                    // that are not matched below are ignored, and a missing key leaves the value
                    // set by ResetFileDetails.
                    dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(sr.ReadToEnd());

                    foreach (var item in jsonObj)
                    {
                        switch (item.Key as string)
                        {
                            case "CustomerSiteName":
                                FileSiteName = item.Value;
                                break;

                            case "Module":
                                FileModuleName = item.Value;
                                // Module.Code can be written only because ResetFileDetails has
                                // just replaced Model with one whose Module is not null.
                                Model.Module.Code = item.Value;
                                break;

                            case "CurrentLicences":
                                FileCurrentLicences = item.Value;
                                // The text is kept for display and converted for the model, so
                                // "Unlimited" becomes int.MaxValue and "12" becomes 12.
                                Model.CurrentOperators = ConvertLicencesToNumber(item.Value);
                                break;

                            case "RequestedLicences":
                                FileRequestedLicences = item.Value;
                                Model.RequestedOperators = ConvertLicencesToNumber(item.Value);
                                break;

                            case "RequestKey":
                                Model.LicenceKey = item.Value;
                                break;
                        }
                    }
                }

                // Validate Details
                ValidateFileContents();
            }
        }

        private void ValidateFileContents()
        {
            // The reply callback is the only place the key values and match flags are set, so they
            // stay at their reset values until a reply succeeds.
            DataService.DispatchRequest<ValidateModuleLicenceKeyRequest, ModuleLicenceKeyResponse>(
                new ValidateModuleLicenceKeyRequest() { Model = Model }, response =>
                {
                    if (response.IsSuccess)
                    {
                        // The whole model is replaced by the server's entity, which supplies the
                        // validity flags read in CheckMatchingValues and the site code later used
                        // in SaveFile.
                        Model = response.Entity;
                        KeyModuleName = Model.Module.Code;
                        KeyCurrentLicences = ConvertUnrestrictedLicences(Model.CurrentOperators);
                        KeyRequestedLicences = ConvertUnrestrictedLicences(Model.RequestedOperators);
                        // Example: a requested value of "Unlimited" was stored as int.MaxValue, so
                        // the key shows "Unlimited", this flag becomes true and the approved count
                        // is shown as 0. A requested value of 12 gives false and an approved count
                        // of 12.
                        IsUnrestrictedOperators = Model.RequestedOperators == int.MaxValue;
                        ApprovedOperators = IsUnrestrictedOperators ? 0 : Model.RequestedOperators;

                        CheckMatchingValues();
                    }
                    else
                    {
                        // On failure the model, the key values and the match flags are left
                        // unchanged.
                        RaiseNotificationRequest("Error", response.FailureReason);
                    }
                });
        }

        private void CheckMatchingValues()
        {
            // Copies the server's per-field results into the bindable flags, so this must run
            // after Model has been replaced with the reply entity.
            IsModuleFieldValid = Model.ModuleValid;
            IsCurrentLicenceFieldValid = Model.CurrentOperatorsValid;
            IsRequestedLicenceFieldValid = Model.RequestedOperatorsValid;
        }

        private void GenerateLicenceFile()
        {
            // When every field matches, the request is sent at once. Otherwise it is sent only
            // when the user confirms.
            if (IsModuleFieldValid && IsCurrentLicenceFieldValid && IsRequestedLicenceFieldValid)
                GenerateLicenceFileRequest();
            else
            {
                // Validate
                string msg = "Not all details match.  Do you still want to generate the licence key?";
                RaiseConfirmInteractionRequest("Check Details", msg,
                c =>
                {
                    if (c) GenerateLicenceFileRequest();
                });
            }
        }

        private void GenerateLicenceFileRequest()
        {
            //Convert Unrestricted Licences
            if (IsUnrestrictedOperators)
            {
                // Undoes the display value of 0 set for unrestricted requests, so the approved
                // count is sent as int.MaxValue. It is assigned on the model without notification,
                // so the bound field is not refreshed.
                Model.ApprovedOperators = int.MaxValue;
            }

            DataService.DispatchRequest<GetValidatedModuleLicenceKeyRequest, ModuleLicenceKeyResponse>(
                    new GetValidatedModuleLicenceKeyRequest()
                    {
                        Model = Model,
                        KeyValidPeriod = KeyValidPeriod
                    }, response =>
                    {
                        # region Create Response File
                        // Only the licence key is taken from the reply entity. CreateResponseFile
                        // builds the rest from the current view model state.
                        CreateResponseFile(response.Entity);
                        #endregion
                    });
        }

        private string ConvertUnrestrictedLicences(int licences)
        {
            // Inverse of ConvertLicencesToNumber for the unlimited case: int.MaxValue becomes
            // "Unlimited", and any other number becomes its decimal text.
            if (licences == int.MaxValue)
                return "Unlimited";
            else
                return licences.ToString();
        }

        private int ConvertLicencesToNumber(string licences)
        {
            // The comparison is exact and case-sensitive, so "unlimited" falls through to parsing
            // and yields 0.
            if (licences == "Unlimited")
                return int.MaxValue;

            int res = 0;
            // TryParse sets res to 0 when it fails, so empty, null or non-numeric text gives 0
            // rather than an exception.
            Int32.TryParse(licences, out res);

            return res;
        }

        private void CreateResponseFile(ModuleLicenceRequestDTO dto)
        {
            // Example: with an unrestricted request the approved count is int.MaxValue at this
            // point, so ApprovedLicences is written as "Unlimited". The site name comes from the
            // request file, and the licence counts come from the validated key values.
            JObject obj = new JObject(
                        new JProperty("CustomerSiteName", FileSiteName),
                        new JProperty("Module", Model.Module.Code),
                        new JProperty("CurrentLicences", KeyCurrentLicences),
                        new JProperty("RequestedLicences", KeyRequestedLicences),
                        new JProperty("ApprovedLicences", ConvertUnrestrictedLicences(Model.ApprovedOperators)),
                        new JProperty("LicenceKey", dto.LicenceKey));

            SaveFile(obj.ToString());
        }

        private void SaveFile(string file)
        {
            // The suggested name joins the site code, the module code and a fixed suffix. For
            // example, codes "A" and "B" give "ABModuleLicenceResponse.json".
            var dialog = new SaveFileDialog()
            {
                Filter = "JSON file (*.JSON)|*.json",
                FileName = Model.SiteLocation.Code + Model.Module.Code + "ModuleLicenceResponse.json"
            };

            if (dialog.ShowDialog() == true)
            {
                // Overwrites any existing file at the chosen path. A cancelled dialog writes
                // nothing and shows no prompt.
                File.WriteAllText(dialog.FileName, file);

                // Ask if they want to continue or close window
                string msg = $"Licence File Saved{Environment.NewLine}{Environment.NewLine}Do you want to validate another request?";
                RaiseConfirmInteractionRequest("Save", msg,
                c =>
                {
                    // Confirming clears the state for another request file. Declining navigates
                    // away from the view.
                    if (c) ResetFileDetails();
                    else GoBack();
                });
            }
        }

        private void ResetFileDetails()
        {
            // Both foreign key items are created so that OpenFile can assign Module.Code and
            // SaveFile can read the codes without a null reference.
            Model = new ModuleLicenceRequestDTO()
            {
                SiteLocation = new ForeignKeyItemWithCode(),
                Module = new ForeignKeyItemWithCode()
            };

            // Only the file-side values and the match flags are cleared here. The key values and
            // KeyValidPeriod keep their earlier contents until the next successful validation or
            // navigation.
            FileName = string.Empty;
            IsModuleFieldValid = false;
            IsCurrentLicenceFieldValid = false;
            IsRequestedLicenceFieldValid = false;
            FileSiteName = string.Empty;
            FileCurrentLicences = string.Empty;
            FileRequestedLicences = string.Empty;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Each arrival on the view starts from an empty model and resets the valid period to
            // its default of 30.
            ResetFileDetails();
            KeyValidPeriod = 30;
        }
    }
}
