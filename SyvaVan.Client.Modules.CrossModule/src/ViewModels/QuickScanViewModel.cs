/*
 * Shows a scan prompt whose QuickScanDTO comes from the region context, and returns that same DTO
 * through QuickScanValueEvent. A scanned code passes through the authorization service's modifier
 * and may trigger OK by itself; OK closes the view and publishes only when the code is not blank.
 * The extra button publishes with ButtonSelected set and an empty code, and cancel publishes null,
 * so a subscriber can tell the three outcomes apart.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IQuickScanViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class QuickScanViewModel : ViewModelWithModel<QuickScanDTO>, IQuickScanViewModel
    {
        #region Commands
        private readonly DelegateCommand _okCommand;
        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        private readonly DelegateCommand _buttonSelectedCommand;
        public ICommand ButtonSelectedCommand
        {
            get { return _buttonSelectedCommand; }
        }

        #endregion

        #region Constructor


        public QuickScanViewModel()
        {
            _okCommand = new DelegateCommand(CodeScanned);
            _buttonSelectedCommand = new DelegateCommand(ButtonSelected);
        }
        #endregion

        #region Properties

        #region UserPrompt
        public string UserPrompt
        {
            get { return Model.UserPrompt; }
            set
            {
                if (Model.UserPrompt != value)
                {
                    Model.UserPrompt = value;
                    RaisePropertyChanged(() => UserPrompt);
                }
            }
        }
        #endregion

        #region ButtonText

        public string ButtonText
        {
            get { return Model.ButtonText; }
            set
            {
                if (Model.ButtonText != value)
                {
                    Model.ButtonText = value;
                    RaisePropertyChanged(() => ButtonText);
                }

            }
        }
        #endregion

        #region ScanValue
        public string ScanValue
        {
            get { return Model.ScanValue; }
            set
            {
                if (Model.ScanValue != value)
                {
                    // The stored value is the modifier's Code, not the raw input; when the
                    // modifier marks it as auto-enter, OK runs at once without a key press.
                    var result = AuthorizationService.ScanValueApplyModifier(value);

                    Model.ScanValue = result.Code;
                    RaisePropertyChanged(() => ScanValue);

                    if (result.IsAutoEnter)
                        OKCommand.Execute(null);
                }
            }
        }
        #endregion

        #endregion

        #region Methods

        public void CodeScanned()
        {
            // Blank or whitespace input leaves the view open and publishes nothing.
            if (!string.IsNullOrWhiteSpace(ScanValue))
            {
                GoBack();
                EventAggregator.GetEvent<QuickScanValueEvent>().Publish(Model);
            }
        }

        public void ButtonSelected()
        {
            Model.ButtonSelected = true;
            // The scan value is cleared on the model directly, with no change notification, before
            // the DTO goes to subscribers.
            Model.ScanValue = string.Empty;
            GoBack();
            EventAggregator.GetEvent<QuickScanValueEvent>().Publish(Model);
        }


        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The caller's DTO instance becomes the model, so values written here are seen through
            // that same object.
            Model = navigationContext.NavigationService.Region.Context as QuickScanDTO;
            
            base.OnNavigatedToView(navigationContext, callback);

            // Raised after base navigation so the view shows the prompt of the model just
            // assigned.
            RaisePropertyChanged(() => UserPrompt);
        }

       

        protected override void OnCancelButtonSelected()
        {
            base.OnCancelButtonSelected();

            // Null tells subscribers that the scan was cancelled.
            EventAggregator.GetEvent<QuickScanValueEvent>().Publish(null);
             
        }
        #endregion
    }
}
