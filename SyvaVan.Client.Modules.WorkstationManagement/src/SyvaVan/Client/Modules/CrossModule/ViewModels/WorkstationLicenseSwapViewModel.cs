/*
 * Backs the screen that swaps the licence of the current workstation: the OldWorkstation and
 * AuthOperator properties edit fields of a WorkstationLicenseSwapDTO, and saving sends that DTO to
 * the server in a SaveWorkstationLicenseSwapRequest. The swap view imports this class through its
 * exported interface and uses it as its DataContext. The window title is built from the
 * workstation name on navigation. A successful save is reported in a notification, and OnSaved
 * runs only from that notification's callback.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Workstation.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;
using System.Linq.Expressions;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported under the interface the swap view imports. KeepAlive = false makes Prism remove the
    /// instance from its region once the user navigates away, so each visit gets a new one.
    /// </summary>
    [Export(typeof(IWorkstationLicenseSwapViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WorkstationLicenseSwapViewModel : AddEditRecordViewModel<WorkstationLicenseSwapDTO>,
        IWorkstationLicenseSwapViewModel
    {
        #region Construction

        [ImportingConstructor]
        public WorkstationLicenseSwapViewModel()
        {
            // The validator is assigned in the constructor, so it is in place before any
            // navigation or save.
            Validator = new WorkstationLicenseSwapValidator();
        }

        public string OldWorkstation
        {
            get => Model.OldWorkstation;
            set
            {
                // The equality check means no change notification is raised when a binding writes
                // back the value the model already holds.
                if (Model.OldWorkstation != value)
                {
                    Model.OldWorkstation = value;
                    RaisePropertyChanged(() => OldWorkstation);
                }
            }
        }

        public string AuthOperator
        {
            get => Model.AuthOperator;
            set
            {
                if (Model.AuthOperator != value)
                {
                    Model.AuthOperator = value;
                    RaisePropertyChanged(() => AuthOperator);
                }
            }
        }

        #endregion

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultModel()
        {
            Model = new WorkstationLicenseSwapDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The title is set before the base call, so it is already set for whatever the base
            // navigation does. For example, a workstation named WS1 gives a title ending in "for
            // WS1".
            Title = "Swap Workstaton License for " + AuthorizationService.WorkstationName;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.None;
        }

        public override bool CanSave()
        {
            // Save is always enabled, because this check does not look at the Model or the
            // Validator.
            return true;
        }

        protected override void DispatchSaveRequest(Action<WorkstationLicenseSwapDTO> onSaved)
        {
            // The request carries the same Model instance that the two properties edit, so
            // whatever is bound at the moment of saving is what gets sent.
            DataService.DispatchRequest<SaveWorkstationLicenseSwapRequest, WorkstationLicenseSwapResponse>(new SaveWorkstationLicenseSwapRequest { Entity = Model }, response =>
            {
                // A failed response goes only to the error notification below, which shows the
                // server's FailureReason, and OnSaved is not called for it.
                if (response.IsSuccess)
                {
                    RaiseNotificationRequest("License Swapped", "This workstation has been authorised for HESSDA.  You may now login",
                        () =>
                        {
                            // OnSaved runs inside the notification's callback, so the saved step
                            // waits on that notification rather than following the response
                            // directly.
                            OnSaved(Model);
                        });
                }
                else
                {
                    RaiseNotificationRequest("Error", response.FailureReason);
                } 
            });
        }
    
    }
}
