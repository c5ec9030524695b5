/*
 * Records a use of a linen item. An operator scans the item's code, and an item still under its
 * cycle limit becomes the model; its cycle is exposed both as the editable Cycle and as the
 * CurrentCycle snapshot. A scan flows ScannedCode → DoScan → ScanLinenRequest → OnLinenScanned. An
 * item at or over the limit opens the LinenAlertView popup and subscribes CreateLinenAlertHistory
 * to the LinenAlertHistoryDTO event. When the popup publishes the operator's confirmation, the
 * handler unsubscribes, saves the history record and resets Model. Save flags the model and goes
 * back, and OnGoBack publishes Model through UpdateLinenEvent.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Requests.Core;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Carries a reason and two label texts as plain settable strings.
    /// </summary>
    public sealed class ConfirmFinishParams
    {
        public string Reason { get; set; }
        public string Label1Text { get; set; }
        public string Label2Text { get; set; }

    }

    [Export(typeof(ILinenUsageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class LinenUsageViewModel : AddEditRecordViewModel<LinenDTO>, ILinenUsageViewModel
    {
        private DelegateCommand _scanCommand;
        private bool _isScanFocused;
        private int _currentCycle;
        private string _scannedCode;

        [ImportingConstructor]
        public LinenUsageViewModel(ILookupsDataService dataService)
        {
            // The lookup runs when the view executes DoScan, or straight from the ScannedCode
            // setter when the scan modifier reports auto-enter.
            _scanCommand = new DelegateCommand(DispatchGetLinenRequest);
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        private void DispatchGetLinenRequest()
        {
            // Empty codes never reach the data service, which also covers the clearing of
            // ScannedCode after every reply.
            if (!string.IsNullOrEmpty(ScannedCode))
                DataService.DispatchRequest<ScanLinenRequest,
                    LinenResponse
                >(new ScanLinenRequest
                {
                    ScannedCode = ScannedCode
                }, OnLinenScanned
                );
        }

        private void OnLinenScanned(LinenResponse result)
        {
            // Cleared before anything else so the box is empty for the next scan on every outcome;
            // the rest of the method reads only result.
            ScannedCode = string.Empty;
            if (result.IsSuccess)
            {
                // The success sound plays for every successful reply before the entity is checked,
                // so an over-limit item plays it and then the failure sound.
                this.SoundPlayerService.PlaySound("Success.wav");
                if (result.Entity != null && result.Entity.Id != Guid.Empty)
                {
                    // Worked case: Cycle 50 against MaxCycles 50 goes to the alert, while Cycle 49
                    // is accepted. A null entity or empty Id on a successful reply leaves Model
                    // untouched.
                    if (result.Entity.Cycle >= result.Entity.MaxCycles)
                    {
                        this.SoundPlayerService.PlaySound("Failure.wav");
                        // Subscribed before the popup opens so its publish is delivered here; the
                        // handler removes itself on first delivery, so each over-limit scan adds
                        // one subscription.
                        EventAggregator.GetEvent<CompositePresentationEvent<LinenAlertHistoryDTO>>().Subscribe(CreateLinenAlertHistory);
                        // The alert view model reads these keys back; MaxCycles is sent as text
                        // and parsed with int.Parse there.
                        var popupParameters = new UriQuery();
                        popupParameters.Add("id", result.Entity.Id.ToString());
                        popupParameters.Add("MaxCycles", result.Entity.MaxCycles.ToString());
                        popupParameters.Add("UniqueCode", result.Entity.UniqueCode);
                        popupParameters.Add("Description", result.Entity.Description);
                        popupParameters.Add("FlagMessage", result.Entity.FlagMessage);
                        NavigateToView("PopupRegion", "LinenAlertView", popupParameters, null);
                    }
                    else if (result.Entity.Cycle < result.Entity.MaxCycles)
                    {
                        // Model is replaced and the three wrapper properties are raised so
                        // bindings re-read them from the new DTO. CurrentCycle keeps the cycle as
                        // scanned, apart from any later edit to Cycle.
                        Model = result.Entity;
                        CurrentCycle = result.Entity.Cycle;
                        RaisePropertyChanged(() => Cycle);
                        RaisePropertyChanged(() => MaxCycles);
                        RaisePropertyChanged(() => Description);
                    }
                }
            }
            else
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
                this.RaiseNotificationRequest("Scan Linen Failed", "Scanned Linen item not found.");
            }
        }

        private void CreateLinenAlertHistory(LinenAlertHistoryDTO linenAlertHistory)
        {
            // Removed before the save is dispatched, so each subscription handles exactly one
            // publish, whatever the save's outcome.
            EventAggregator.GetEvent<CompositePresentationEvent<LinenAlertHistoryDTO>>().Unsubscribe(CreateLinenAlertHistory);
            if (linenAlertHistory != null)
            {
                // The saved record comes back as response.Entity, and OnOperatorScanned reads an
                // empty Id as a failed save.
                DataService.DispatchRequest<SaveLinenAlertHistoryResquest, SaveLinenAlertHistoryResponse>(
                                  new SaveLinenAlertHistoryResquest()
                                  {
                                      Entity = linenAlertHistory
                                  },
                                  response => OnOperatorScanned(response.Entity));
            }
        }

        private void OnOperatorScanned(LinenAlertHistoryDTO result)
        {
            if (result.Id == Guid.Empty)
            {
                // The callback refocuses the scan box once the notification is dismissed; setting
                // IsScanFocused to true when it already is raises no change.
                RaiseNotificationRequest("Failed", "Linen Alert history log failed", () => IsScanFocused = true);
                return;
            }
            // The reset empties Model, so CanSave turns false, but CurrentCycle keeps the last
            // accepted value.
            Model = new LinenDTO();
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The stored code is whatever the modifier returns, not the raw value;
                    // IsAutoEnter starts the lookup at once.
                    var modified = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modified.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (modified.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        /// <summary>
        /// Description, UniqueCode, Cycle and MaxCycles write straight into Model, so edits travel
        /// in the DTO that OnGoBack publishes; each needs a non-null Model, which
        /// CreateDefaultModel supplies.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string ScanInformation { get; set; }

        public int Cycle
        {
            get { return Model.Cycle; }
            set
            {
                if (Model.Cycle != value)
                {
                    Model.Cycle = value;
                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        /// <summary>
        /// Writes the same Model field that the over-limit check on scanning and CanSave both read.
        /// </summary>
        public int MaxCycles
        {
            get { return Model.MaxCycles; }
            set
            {
                if (Model.MaxCycles != value)
                {
                    Model.MaxCycles = value;
                    RaisePropertyChanged(() => MaxCycles);
                }
            }
        }

        /// <summary>
        /// Backed by its own field and set here only from a scan reply, so editing Cycle does not
        /// change it.
        /// </summary>
        public int CurrentCycle
        {
            get { return _currentCycle; }
            set
            {
                if (_currentCycle != value)
                {
                    _currentCycle = value;
                    RaisePropertyChanged(() => CurrentCycle);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Linen Usage";
            base.OnNavigatedToView(navigationContext, callback);
            // Focus goes to the scan box after the base navigation handling has run.
            IsScanFocused = true;
        }

        public override bool CanSave()
        {
            var result = false;
            if (Model != null)
            {
                // Unlike the over-limit check on scanning, equality passes here: with MaxCycles
                // 50, Cycle 50 can be saved but 51 cannot, and an empty Id is always refused.
                if (Model.Id != Guid.Empty && Model.Cycle <= Model.MaxCycles)
                    result = true;

            }
            return result;
        }

        public override void Save()
        {
            if (CanSave())
            {
                // Flagged before GoBack so the model carries the flag when OnGoBack publishes it.
                Model.IsUpdateSoftPackItem = true;
                GoBack();
            }
        }

        protected override void OnGoBack(bool canContinue)
        {
            // Publishes Model in whatever state it holds, then defers to the base class.
            EventAggregator.GetEvent<UpdateLinenEvent>().Publish(Model);
            base.OnGoBack(canContinue);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        protected override void CreateDefaultModel()
        {
            Model = new LinenDTO();
        }
    }
}
