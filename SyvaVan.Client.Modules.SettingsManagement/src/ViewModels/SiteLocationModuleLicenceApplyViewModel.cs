/*
 * Lets the user pick a JSON licence file, copies its values into a fresh ModuleLicenceRequestDTO,
 * and sends that model to the data service twice. The first request, with ApplyIfValid false,
 * returns the model with per-field validity flags. The second, sent by the save command with
 * ApplyIfValid true, applies the licence. Navigation resets the model and stores the site id, and
 * that id is written into the model before each validation. The five validity properties, copied
 * from the validated response, decide whether saving is allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using System.Runtime.Remoting.Contexts;
using SyvaVan.Common.TransferObjects.Core;
using Microsoft.Win32;
using System.IO;
using Newtonsoft.Json;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	
    /// <summary>
    /// KeepAlive false lets Prism drop this view model when its view leaves the region, so each
    /// visit starts with a new instance.
    /// </summary>
    [Export(typeof(ISiteLocationModuleLicenceApplyViewModel))]
	 [RegionMemberLifetime(KeepAlive = false)]
	public class SiteLocationModuleLicenceApplyViewModel : ViewModelWithModel<ModuleLicenceRequestDTO>, ISiteLocationModuleLicenceApplyViewModel
	{
		private readonly DelegateCommand _saveCommand;
		private readonly DelegateCommand _selectFileCommand;
		/// <summary>
		/// Read from the "id" navigation parameter; kept outside Model because ResetFileDetails
		/// replaces Model on every file load.
		/// </summary>
		private Guid _selectedSiteId;
		private string _fileName;
		/// <summary>
		/// These three hold the raw text from the file for display, such as "Unlimited"; the
		/// numeric values go into Model.
		/// </summary>
		private string _fileCurrentLicences;
		private string _fileRequestedLicences;
		private string _fileApprovedLicences;
		private bool _isSiteFieldValid;
		private bool _isModuleFieldValid;
		private bool _isCurrentLicenceFieldValid;
		private bool _isRequestedLicenceFieldValid;
		private bool _isApprovedLicenceFieldValid;
		

		[ImportingConstructor]
		public SiteLocationModuleLicenceApplyViewModel()
		{
			// Saving stays disabled until CheckMatchingValues raises CanExecuteChanged after a
			// validation response arrives.
			_saveCommand = new DelegateCommand(Save, CanSave);
			_selectFileCommand = new DelegateCommand(OpenFile);
		}

		public ICommand SaveCommand
		{
			get { return _saveCommand; }
		}

        public ICommand SelectFileCommand
        {
            get { return _selectFileCommand; }
        }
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

		public bool IsSiteFieldValid
		{
			get { return _isSiteFieldValid; }
			set
			{
				if (_isSiteFieldValid != value)
				{
					_isSiteFieldValid = value;
					RaisePropertyChanged(() => IsSiteFieldValid);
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

		public bool IsApprovedLicenceFieldValid
		{
			get { return _isApprovedLicenceFieldValid; }
			set
			{
				if (_isApprovedLicenceFieldValid != value)
				{
					_isApprovedLicenceFieldValid = value;
					RaisePropertyChanged(() => IsApprovedLicenceFieldValid);
				}
			}
		}

		/// <summary>
		/// Relies on Model.SiteLocation being non-null, which ResetFileDetails ensures before a
		/// file is read.
		/// </summary>
		public string SiteName
		{
			get { return Model.SiteLocation.Description; }
		}

		public string ModuleName
		{
			get { return Model.Module.Description; }
		}

		public string CurrentLicences
		{
			get { return _fileCurrentLicences; }
			set
			{
				if (_fileCurrentLicences != value)
				{
					_fileCurrentLicences = value;
					RaisePropertyChanged(() => CurrentLicences);
				}
			}
		}

		public string RequestedLicences
		{
			get { return _fileRequestedLicences; }
			set
			{
				if (_fileRequestedLicences != value)
				{
					_fileRequestedLicences = value;
					RaisePropertyChanged(() => RequestedLicences);
				}
			}
		}

        public string ApprovedLicences
		{
			get { return _fileApprovedLicences; }
			set
			{
				if (_fileApprovedLicences != value)
				{
					_fileApprovedLicences = value;
					RaisePropertyChanged(() => ApprovedLicences);
				}
			}
		}

        #region Import File

        /// <summary>
        /// Nothing changes if the dialog is cancelled; otherwise the form is cleared first, so keys
        /// missing from the file keep their default values.
        /// </summary>
        public void OpenFile()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "JSON Files(*.JSON))|*.json";
            if (openFileDialog.ShowDialog() == true)
            {
                ResetFileDetails();
				FileName = openFileDialog.FileName;
                using (var filereader = new StreamReader(openFileDialog.FileName))
                {
                    // The file must be a flat JSON object that maps to string keys and string
                    // values; keys other than the five below are ignored.
                    dynamic json = JsonConvert.DeserializeObject<Dictionary<string, string>>(filereader.ReadToEnd());
                    foreach (var jo in json)
                    {
                        switch (jo.Key as string)
                        {
							case "Module":
								Model.Module.Code = jo.Value;
								break;
							case "CurrentLicences":
								CurrentLicences = jo.Value;
								// The text is kept for display and converted for the request;
								// "Unlimited" becomes int.MaxValue and "25" becomes 25.
								Model.CurrentOperators = ConvertLicencesToNumber(jo.Value);
								break;
							case "RequestedLicences":
								RequestedLicences = jo.Value;
								Model.RequestedOperators = ConvertLicencesToNumber(jo.Value);
								break;
							case "ApprovedLicences":
								ApprovedLicences = jo.Value;
								Model.ApprovedOperators = ConvertLicencesToNumber(jo.Value);
								break;
							case "LicenceKey":
								Model.LicenceKey = jo.Value;
								break;
							default:
								break;
						}
					}
                }
                // Runs after the reader is closed and only when a file was chosen.
                ValidateFileContents();
            }
        }

		private void ValidateFileContents()
		{
			// Restores the site chosen at navigation, since the reset model has an empty
			// SiteLocation.
			Model.SiteLocation.Id = _selectedSiteId;
			DataService.DispatchRequest<ApplyModuleLicenceKeyRequest, ModuleLicenceKeyResponse>(new ApplyModuleLicenceKeyRequest
			{
				Model = this.Model,
				ApplyIfValid = false
			}, (response) =>
			{
				// The response entity replaces the local model, bringing back the per-field
				// validity flags used below. The flags are copied even when the response reports
				// failure, so mismatched fields still show as invalid.
				this.Model = response.Entity;
				RaisePropertyChanged(() => Model);

				CheckMatchingValues();

				if (!response.IsSuccess)
				{
					RaiseNotificationRequest("Error", response.FailureReason);
				}
			});
		}

		private void CheckMatchingValues()
		{
			IsSiteFieldValid = Model.CurrentSiteValid;
			IsModuleFieldValid = Model.ModuleValid;
			IsCurrentLicenceFieldValid = Model.CurrentOperatorsValid;
			IsRequestedLicenceFieldValid = Model.RequestedOperatorsValid;
			IsApprovedLicenceFieldValid = Model.ApprovedOperatorsValid;
			_saveCommand.RaiseCanExecuteChanged();
		}

		private bool CanSave()
		{
			// All five checks must pass; any single false flag blocks saving.
			return IsSiteFieldValid && IsModuleFieldValid && IsCurrentLicenceFieldValid && IsRequestedLicenceFieldValid && IsApprovedLicenceFieldValid;
		}

		private void Save()
		{
			// Repeats the CanExecute check so a direct call cannot send an apply request while any
			// field is invalid.
			if (!CanSave())
			{
				return;
			}

			DataService.DispatchRequest<ApplyModuleLicenceKeyRequest, ModuleLicenceKeyResponse>(new ApplyModuleLicenceKeyRequest
			{
				Model = this.Model,
				ApplyIfValid = true
			}, (response) =>
			{
				var content = $"The licence has been applied{Environment.NewLine}{Environment.NewLine}Do you want to apply another licence file?";
				// Choosing to continue clears the form but keeps _selectedSiteId, so the next file
				// is checked against the same site; declining navigates back.
				RaiseConfirmInteractionRequest("Applied", content, (continueFileSelection) =>
				{
					if(continueFileSelection == true)
					{
						ResetFileDetails();
                    }
					else
					{
						GoBack();
                    }
				});
			});
		}

		#endregion

		#region Conversion Methods

		/// <summary>
		/// Converts in the opposite direction to ConvertLicencesToNumber: int.MaxValue gives
		/// "Unlimited" and 10 gives "10".
		/// </summary>
		private string ConvertUnrestrictedLicences(int licences)
		{
			if (licences == int.MaxValue)
			{
				return "Unlimited";
			}

			return licences.ToString();
        }

		private int ConvertLicencesToNumber(string licences)
		{
			if (licences == "Unlimited")
			{
				return int.MaxValue;
            }
			// TryParse leaves 0 on failure, so null, empty, non-numeric or out-of-range text such
			// as "abc" or "99999999999" becomes 0.
			int convertedValue = 0;
			int.TryParse(licences, out convertedValue);
			return convertedValue;
        }

        #endregion

        #region Navigation

        private void ResetFileDetails()
		{
			// Both foreign-key objects are created so that SiteName, ModuleName and OpenFile's
			// assignment to Model.Module.Code can dereference them.
			Model = new ModuleLicenceRequestDTO
			{
				SiteLocation = new Common.TransferObjects.ForeignKeyItemWithCode(),
				Module = new Common.TransferObjects.ForeignKeyItemWithCode()
			};
			FileName = string.Empty;
			IsSiteFieldValid = false;
			IsModuleFieldValid = false;
			IsCurrentLicenceFieldValid = false;
			IsRequestedLicenceFieldValid = false;
			IsApprovedLicenceFieldValid = false;
		}
		/// <summary>
		/// Resets the form before reading the id, so a new visit never shows values left from an
		/// earlier file.
		/// </summary>
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			ResetFileDetails();
			_selectedSiteId = GetIdFromContextParameter("id");


		}

		#endregion
	}

	
}
