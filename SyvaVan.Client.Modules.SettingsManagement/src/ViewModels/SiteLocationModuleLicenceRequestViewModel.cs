/*
 * Builds a module licence request file for one site location. On navigation a placeholder Model is
 * set, and the licence record named by the id in the navigation context is fetched.
 * CreateRequestModel copies that record's site location, module and current operator count into a
 * fresh request, and base navigation continues only after that. The generate command sends the
 * Model to the service for a request key. It then writes a JSON object with the site, module code,
 * current and requested licence counts and that key to a file the user picks, and navigates back
 * after a notice. An operator count of int.MaxValue is shown and written as "Unlimited".
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// ViewModel for requesting module licences for a site location
    /// </summary>
    [Export(typeof(ISiteLocationModuleLicenceRequestViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationModuleLicenceRequestViewModel :
        ViewModelWithModel<ModuleLicenceRequestDTO>,
        ISiteLocationModuleLicenceRequestViewModel
    {
        
        private DelegateCommand _generateFileCommand;
        private bool _isUnrestrictedLicences;

        #region Constructors
        
        [ImportingConstructor]
        public SiteLocationModuleLicenceRequestViewModel()
        {
            // No can-execute delegate is given, so the command is always enabled.
            _generateFileCommand = new DelegateCommand(GenerateLicenceFile);
        }

        #endregion

        public ICommand GenerateFileCommand => _generateFileCommand;
        

        public string Module => Model.Module.Description;

        /// <summary>
        /// An inactive module shows "Not Licenced" whatever its operator count.
        /// </summary>
        public string CurrentLicences => Model.Module.IsActive ? ConvertUnrestrictedLicences(Model.CurrentOperators) : "Not Licenced";

        /// <summary>
        /// Only read when the file is generated; toggling it does not change RequestedOperators
        /// until then.
        /// </summary>
        public bool IsUnrestrictedOperators 
        { 
            get { return _isUnrestrictedLicences; } 
            set
            {
                if (_isUnrestrictedLicences != value)
                {
                    _isUnrestrictedLicences = value;
                    RaisePropertyChanged(() => IsUnrestrictedOperators);
                }
            }
        }

        public int RequestedOperators
        {
            get { return Model.RequestedOperators; }
            set
            {
                if (Model.RequestedOperators != value)
                {
                    Model.RequestedOperators = value;
                    RaisePropertyChanged(() => RequestedOperators);
                }
            }
        }

        private void CreateRequestModel(ModuleLicenceDTO dto)
        {
            Model = new ModuleLicenceRequestDTO
            {
                SiteLocation = dto.SiteLocation,
                Module = dto.Module,
                CurrentOperators = dto.MaxConcurrentOperators               
            };
            // Module and CurrentLicences are computed from Model, so they are re-raised after
            // Model is replaced.
            RaisePropertyChanged(() => Module);
            RaisePropertyChanged(() => CurrentLicences);            
            RaisePropertyChanged(() => Model);
        }

        private void GenerateLicenceFile()
        {
            if (_isUnrestrictedLicences)
            {
                // Example: with unrestricted ticked and 10 requested, 2147483647 is sent and
                // written as "Unlimited". RequestedOperators is not re-raised here, so the view
                // keeps showing 10.
                Model.RequestedOperators = int.MaxValue;
            }
            DataService.DispatchRequest<GetModuleLicenceKeyRequest, ModuleLicenceKeyResponse>(new GetModuleLicenceKeyRequest
            {
                Model = this.Model
            }, r => CreateRequestFile(r.Entity));
        }

        /// <summary>
        /// Example: 5 gives "5", and int.MaxValue gives "Unlimited".
        /// </summary>
        private string ConvertUnrestrictedLicences(int licences)
            => licences == int.MaxValue ? "Unlimited" : licences.ToString();

        private void CreateRequestFile(ModuleLicenceRequestDTO dto)
        {
            // Every field comes from Model except the request key, which comes from the service
            // response.
            var requestData = new JObject(new JProperty("CustomerSiteName", Model.SiteLocation.Description),
                new JProperty("Module", Model.Module.Code),
                new JProperty("CurrentLicences", ConvertUnrestrictedLicences(Model.CurrentOperators)),
                new JProperty("RequestedLicences", ConvertUnrestrictedLicences(Model.RequestedOperators)),
                new JProperty("RequestKey", dto.LicenceKey));

            SaveFile(requestData.ToString());
        }

        private void SaveFile(string file)
        {
            // The default name joins the site code and module code, so codes "S1" and "M2" give
            // "S1M2ModuleLicenceRequest.json".
            SaveFileDialog save = new SaveFileDialog
            {
                Filter = "JSON file (*.json)|*.json",
                FileName = $"{Model.SiteLocation.Code}{Model.Module.Code}ModuleLicenceRequest.json"
            };

            // ShowDialog returns a nullable bool. Only true writes the file, so cancelling leaves
            // the view open and writes nothing.
            if (save.ShowDialog() == true)
            {
                // File.WriteAllText replaces any existing file of that name. Navigation back
                // happens through the notification's callback.
                File.WriteAllText(save.FileName, file);
                const string infoMessage = "Please send the saved file to Northbrook Systems, who will review the request";
                RaiseNotificationRequest("Licence Request", infoMessage, GoBack);
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A placeholder with empty site and module items gives the Module and CurrentLicences
            // getters, which read Model.Module, something to read before the fetched record
            // arrives.
            Model = new ModuleLicenceRequestDTO
            {
                SiteLocation = new ForeignKeyItemWithCode(),
                Module = new ForeignKeyItemWithCode()
            };            
            // The id is read with .Value below, so navigation must carry one.
            Guid? vettingType = GetIdFromContext(navigationContext);
            DataService.DispatchRequest<GetModuleLicenceRequest, GetModuleLicenceResponse>(new GetModuleLicenceRequest
            {
                EntityId = vettingType.Value
            }, r =>
            {
                CreateRequestModel(r.Entity);
                // Base navigation and its callback run only after the request model is built from
                // the response.
                base.OnNavigatedToView(navigationContext, callback);                
            });
        }
    }
}
