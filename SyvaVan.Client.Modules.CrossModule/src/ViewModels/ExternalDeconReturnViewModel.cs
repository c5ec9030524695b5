/*
 * Handles the return of a pack from external decontamination. It edits an existing
 * PackExternalDeconDTO loaded by id and saves it back, and it cannot be opened for adding. When
 * editing starts, a request flagged as a return is sent. The response entity becomes the Model,
 * its return flag is set again, and the read-only display properties are re-raised before the
 * navigation callback runs. Only the return comment and the decontamination certificate flag are
 * editable, and both write straight through to the Model. Saving needs the ManageDecon permission
 * and passes the entity from the save response to the base class's onSaved action.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IExternalDeconReturnViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ExternalDeconReturnViewModel : AddEditRecordViewModel<PackExternalDeconDTO>, IExternalDeconReturnViewModel
    {
        /// <summary>
        /// Bound through SuppressScanAutoEnter; running it does nothing, and it has no can-execute
        /// condition, so Prism always reports it as executable.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        /// <summary>
        /// Exposed read-only through CommentMaxLength; nothing in this class changes it from 250.
        /// </summary>
        private int _commentMaxLength = 250;

        [ImportingConstructor]
        public ExternalDeconReturnViewModel()
        {
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            Validator = new PackExternalDeconValidator();
        }

        #region Properties

        public ICommand SuppressScanAutoEnter => _suppressScanAutoEnter;
        /// <summary>
        /// These read-only pass-throughs have no setters to raise notifications, so
        /// OnNavigateToViewForEditing raises them by hand after the Model is replaced.
        /// </summary>
        public string Description => Model.Description;
        public string UniqueCode => Model.UniqueCode;
        public string UserCode => Model.UserCode;
        public string GIAI => Model.GIAI;
        public string SendComment => Model.SendComment;
        public string TransferPointName => Model.TransferPointName;

        public string ReturnComment
        {
            get
            {
                return Model.ReturnComment;
            }
            set
            {
                // Notifies only on a real change, so setting the same text again raises nothing.
                if (Model.ReturnComment != value)
                {
                    Model.ReturnComment = value;
                    RaisePropertyChanged(() => ReturnComment);
                }
            }
        }

        public int CommentMaxLength
        {
            get { return _commentMaxLength; }
        }
        
        public bool IsDeconCertPresent
        {
            get
            {
                return Model.IsDeconCertPresent;
            }
            set
            {
                if (Model.IsDeconCertPresent != value)
                {
                    Model.IsDeconCertPresent = value;
                    RaisePropertyChanged(() => IsDeconCertPresent);
                }
            }
        }

        #endregion

        private void DoNothing()
        { }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Return Item From External Decontamination";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // This view only edits an existing pack; reaching the add path throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest(new GetPackForExternalDeconRequest { EntityId = id, IsReturnFromExternalDecon = true }, 
                (PackExternalDeconResponse response) =>
                {
                    Model = response.Entity;
                    // Set again after the Model is replaced, so the Model later sent in the save
                    // request carries the return flag whatever the response held.
                    Model.IsReturnFromExternalDecon = true;
                    RaisePropertyChanged(() => Description);
                    RaisePropertyChanged(() => UniqueCode);
                    RaisePropertyChanged(() => UserCode);
                    RaisePropertyChanged(() => GIAI);
                    RaisePropertyChanged(() => TransferPointName);
                    RaisePropertyChanged(() => SendComment);
                    // Runs last, so navigation goes on only once the Model and the display
                    // bindings are in place.
                    callback.Invoke();
                });
        }
        
        protected override void CreateDefaultModel()
        {
            Model = new PackExternalDeconDTO
            {
                IsReturnFromExternalDecon = true
            };
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ManageDecon;
        }

        protected override void DispatchSaveRequest(Action<PackExternalDeconDTO> onSaved)
        {
            DataService.DispatchRequest(new SavePackForExternalDeconRequest { Entity = Model }, (PackExternalDeconResponse response) =>
            {
                // The base class receives the entity as returned by the save response, not the
                // local Model.
                onSaved.Invoke(response.Entity);
            });
        }

        protected override void OnSaved(PackExternalDeconDTO entity)
        {
            base.OnSaved(entity);
        }
    }
}
