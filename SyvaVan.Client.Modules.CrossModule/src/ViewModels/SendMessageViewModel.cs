/*
 * Composes a message for another module and saves it as a ModuleMessageDTO. InitViewData queues an
 * async load of the available modules. Its result is copied into _modules and filtered by
 * SelectModules, which offers only modules other than the active one that are both licensed and
 * switched on. SelectModules then preselects the first of them, or shows a notice when none
 * qualifies. The OK command checks whether the chosen module already holds a message and asks
 * before replacing it; saving sends the request and then reports that the message was sent. The
 * session is locked while the view is active and unlocked when it is deactivated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;


namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported under its interface; the region does not keep this instance after navigation away.
    /// </summary>
    [Export(typeof(ISendMessageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SendMessageViewModel : AddEditRecordViewModel<ModuleMessageDTO>, ISendMessageViewModel
    {
        #region Fields
        private readonly ICrossModuleDataService _crossModuleDataService;
        /// <summary>
        /// Every module returned by the service, unfiltered; replaced on each load.
        /// </summary>
        private List<ModuleDTO> _modules;
        /// <summary>
        /// The filtered list bound to the view; it stays null until SelectModules runs, and
        /// CheckBeforeSave relies on that to ignore OK before loading finishes.
        /// </summary>
        private ObservableCollection<ModuleDTO> _moduleList;
        /// <summary>
        /// Has no CanExecute predicate, so it is always enabled; CheckBeforeSave does the checking.
        /// </summary>
        private readonly DelegateCommand _okCommand;

        #endregion

        #region Constructors
        [ImportingConstructor]
        public SendMessageViewModel(ICrossModuleDataService crossModuleDataService)
        {
            _crossModuleDataService = crossModuleDataService;
            _modules = new List<ModuleDTO>();
            _okCommand = new DelegateCommand(CheckBeforeSave);
        }

        #endregion

        #region Properties

        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public string Message
        {
            get { return Model.Message; }
            set
            {
                if (Model.Message != value)
                {
                    Model.Message = value;
                    RaisePropertyChanged(() => Message);
                }
            }
        }

        /// <summary>
        /// Writes straight into Model.ModuleId, which CheckBeforeSave matches and the save request
        /// sends.
        /// </summary>
        public Guid SelectedModuleId
        {
            get { return Model.ModuleId; }
            set
            {
                if (Model.ModuleId != value)
                {
                    Model.ModuleId = value;
                    RaisePropertyChanged(() => SelectedModuleId);
                }
            }
        }

        public ObservableCollection<ModuleDTO> ModuleList
        {
            get { return _moduleList; }
            set
            {
                if (_moduleList != value)
                {
                    _moduleList = value;
                    RaisePropertyChanged(() => ModuleList);
                }
            }

        }
        #endregion

        #region Methods

        /// <summary>
        /// Takes modules in ascending ListOrder, skips the active one, and adds each of the rest
        /// only when its license flag and its active setting are both true; reference codes the
        /// switch does not list are never added. For example, if the ListOrder 1 module is active
        /// and ListOrder 2 is licensed but switched off, an allowed ListOrder 3 becomes the
        /// default.
        /// </summary>
        private void SelectModules()
        {
            // Sets the property, so a change notification is raised for the new collection here.
            ModuleList = new ObservableCollection<ModuleDTO>();
            var currentModule = AuthorizationService.ActiveModule;
            var moduleDescription = AuthorizationService.ActiveModuleDescription;
            foreach (var module in _modules.OrderBy(x => x.ListOrder))
            {
                if (module.ReferenceCode != currentModule)
                {
                    switch (module.ReferenceCode)
                    {
                        case ModuleEnum.Autoclave:
                            if (AuthorizationService.IsAutoclaveModuleLicenced &&
                                SettingService.GetBooleanSetting(SettingEnum.AutoclaveModuleActive))
                            {
                                _moduleList.Add(module);
                            }
                            break;
                        case ModuleEnum.Despatch:
                            if (AuthorizationService.IsDespatchModuleLicenced &&
                                SettingService.GetBooleanSetting(SettingEnum.DispatchModuleActive))
                            {
                                _moduleList.Add(module);
                            }
                            break;
                        case ModuleEnum.IAP:
                            if (AuthorizationService.IsIAPModuleLicenced &&
                                SettingService.GetBooleanSetting(SettingEnum.IAPModuleActive))
                            {
                                _moduleList.Add(module);
                            }
                            break;
                        case ModuleEnum.WashRoom:
                            if (AuthorizationService.IsWashRoomModuleLicenced &&
                                SettingService.GetBooleanSetting(SettingEnum.WashroomModuleActive))
                                {
                                    _moduleList.Add(module);
                                }
                            break;
                        case ModuleEnum.StorageCabinet:
                            if (AuthorizationService.IsStorageCabinetModuleLicenced &&
                                SettingService.GetBooleanSetting(SettingEnum.StorageCabinetModuleActive))
                            {
                                _moduleList.Add(module);
                            }    
                            break;
                    }
                }
            }
            // Preselecting the first entry gives OK a module it can match; with no entries,
            // SelectedModuleId keeps its earlier value and only a notice is shown.
            if (ModuleList.Count > 0)
            {
                SelectedModuleId = _moduleList[0].Id;
            }
            else
            {
                NoValidModules();
            }
        }

        /// <summary>
        /// Does nothing before the modules have loaded, or when Model.ModuleId matches no module in
        /// the filtered list.
        /// </summary>
        private void CheckBeforeSave()
        {
            if (_moduleList == null)
            {
                return;
            }
            var selectedModule = _moduleList.FirstOrDefault(m => m.Id == Model.ModuleId);
            if (selectedModule != null)
            {
                // A non-empty ModuleMessage is treated as an active message that would be
                // replaced, so the user confirms first.
                if (!string.IsNullOrEmpty(selectedModule.ModuleMessage))
                {
                    ConfirmMessage(selectedModule.ModuleMessage);
                }
                else
                {
                    Save();
                }
            }
        }

        private void ConfirmMessage(string moduleMessage)
        {
            // Puts the existing message between blank lines so it stands apart from the question.
            var message = "The selected module already has an active message of" +
                          Environment.NewLine + Environment.NewLine + moduleMessage +
                          Environment.NewLine + Environment.NewLine +
                          "Do you want to replace it?";

            // Saves only on a yes; declining leaves the model unchanged and the view open.
            RaiseConfirmInteractionRequest("Replace Existing Message?", message, (bool result) =>
                {
                    if (result)
                    {
                        Save();
                    }
                });

        }

        private void NoValidModules()
        {        
            RaiseNotificationRequest("No Valid Modules", "There are no valid modules that can be sent a message");
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            Title = "Send Message";
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        /// <summary>
        /// Only adding is supported, so navigating here for editing throws.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            throw new InvalidOperationException("Edit not applicable for this view");
        }

        /// <summary>
        /// Always true; whether OK saves is decided in CheckBeforeSave.
        /// </summary>
        public override bool CanSave()
        {
            return true;
        }

        protected override void CreateDefaultModel()
        {
            // Message starts as an empty string; ModuleId keeps the DTO default until
            // SelectModules picks a module.
            Model = new ModuleMessageDTO { Message = "" };
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Emptied before the async load; the callback replaces it with a new list holding the
            // returned items.
            _modules.Clear();
            AddAsyncInitAction(_crossModuleDataService.GetAvailableModules, 
                (IList<ModuleDTO> list) => {
                    _modules = new List<ModuleDTO>(list);
                    SelectModules();
                });
        }
        /// <summary>
        /// Saving requires the Create permission, because every message is saved as a new record.
        /// </summary>
        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Create;
        }

        protected override void DispatchSaveRequest(Action<ModuleMessageDTO> onSaved)
        {
            DataService.DispatchRequest
                (new SaveModuleMessageRequest { Entity = Model }, (ModuleMessageResponse response) =>
                {
                    // The notice is raised before onSaved receives the entity the server returned.
                    RaiseNotificationRequest("Message Sent", "Your message has been sent");
                    onSaved(response.Entity);
                });
        }

         protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Locks the session while this dialog is shown; OnViewDeactivated publishes the
            // matching unlock.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.LockSession);
        }

        protected override void OnViewDeactivated()
        {
            // The unlock is published before the base deactivation logic runs.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.UnlockSession);
            base.OnViewDeactivated();
        }
        #endregion
    }
}
