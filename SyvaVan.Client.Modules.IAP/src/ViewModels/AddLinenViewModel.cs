/*
 * Scans a linen item by code, loads it as an editable model if it still has cycles left, and hands
 * it back to the previous view on save. A scan flows ScannedCode → DoScan → ScanLinenRequest →
 * OnLinenScanned. If the item is at or over its cycle limit, it instead opens the LinenAlertView
 * popup and subscribes CreateLinenAlertHistory to the LinenAlertHistoryDTO event. The popup
 * publishes that event once an operator confirms, and the handler then unsubscribes itself, saves
 * the history record and clears Model. Save marks the model and goes back, and OnGoBack publishes
 * Model through UpdateLinenEvent.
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
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IAddLinenViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddLinenViewModel : AddEditRecordViewModel<LinenDTO>, IAddLinenViewModel
    {
        private DelegateCommand _scanCommand;
        private bool _isScanFocused;
        private string _scannedCode;

        [ImportingConstructor]
        public AddLinenViewModel(ILookupsDataService dataService)
        {
            // The command runs the lookup and is triggered either from the view or from the
            // ScannedCode setter when the scan modifier reports auto-enter.
            _scanCommand = new DelegateCommand(DispatchGetLinenRequest);
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        private void DispatchGetLinenRequest()
        {
            // Empty codes are skipped, so clearing ScannedCode after each reply never sends a
            // request, even if the modifier reports auto-enter for it.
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
            // The input is cleared first so the box is ready for the next scan whatever the reply;
            // only result is read after this.
            ScannedCode = string.Empty;
            if (result.IsSuccess)
            {
                if (result.Entity != null && result.Entity.Id != Guid.Empty)
                {

                    // Worked case: Cycle 50 with MaxCycles 50 raises the alert, while Cycle 49
                    // becomes the model. A successful reply with a null entity or an empty Id
                    // changes nothing beyond the cleared input.
                    if (result.Entity.Cycle >= result.Entity.MaxCycles)
                    {
                        this.SoundPlayerService.PlaySound("Failure.wav");
                        // Subscribed before navigating so the popup's publish reaches this
                        // handler; each over-limit scan subscribes again, and the handler removes
                        // itself on its first delivery.
                        EventAggregator.GetEvent<CompositePresentationEvent<LinenAlertHistoryDTO>>().Subscribe(CreateLinenAlertHistory);
                        // The alert view model reads the MaxCycles, UniqueCode, Description and
                        // FlagMessage keys back when it is navigated to; MaxCycles travels as text
                        // and is parsed there.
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
                        this.SoundPlayerService.PlaySound("Success.wav");
                        Model = result.Entity;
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
            // Unsubscribing first limits the handler to one publish per subscription, whether or
            // not the save below succeeds.
            EventAggregator.GetEvent<CompositePresentationEvent<LinenAlertHistoryDTO>>().Unsubscribe(CreateLinenAlertHistory);
            if (linenAlertHistory != null)
            {
                // The reply's Entity goes to OnOperatorScanned, which treats an empty Id as a
                // failed save.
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
                // The notification's callback puts focus back on the scan box; IsScanFocused only
                // notifies the view when its value actually changes.
                RaiseNotificationRequest("Failed", "Linen Alert history log failed", () => IsScanFocused = true);
                return;
            }
            // A fresh model has an empty Id, so CanSave stays false until another usable item is
            // scanned.
            Model = new LinenDTO();
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The raw value passes through the scan modifier and the stored code is the
                    // modifier's output, so the getter can return something other than what was
                    // set; with IsAutoEnter the lookup starts without a separate confirm.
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
        /// Description, UniqueCode and Cycle read and write straight through Model, so edits land
        /// in the DTO that OnGoBack publishes; they need a non-null Model, which CreateDefaultModel
        /// supplies.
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

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Add Linen";
            base.OnNavigatedToView(navigationContext, callback);
            // Set after the base navigation handling so the scan box takes focus on arrival.
            IsScanFocused = true;
        }

        public override bool CanSave()
        {
            var result = false;
            if (Model != null)
            {
                // Example: with Id set and MaxCycles 50, Cycle 49 allows saving but Cycle 50 does
                // not. An unscanned default model has an empty Id and is refused.
                if (Model.Id != Guid.Empty && Model.Cycle < Model.MaxCycles)
                    result = true;

            }
            return result;
        }

        public override void Save()
        {
            if (CanSave())
            {
                // The flag is set before GoBack so it is already on the model when OnGoBack
                // publishes it.
                Model.IsUpdateSoftPackItem = true;
                GoBack();
            }
        }

        protected override void OnGoBack(bool canContinue)
        {
            // Model is published as it stands, before the base class continues going back.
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
