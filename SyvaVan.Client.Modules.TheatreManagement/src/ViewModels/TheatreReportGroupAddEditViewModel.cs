namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.TheatreManagement.Services;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Theatre;
    using SyvaVan.Common.Responses.Theatre;
    using SyvaVan.Common.TransferObjects.Theatre;
    using SyvaVan.Common.Validation.Theatre;
    using SyvaVan.Common.Validation.Theatre.CustomValidation;

    #region Exported services interface

    /// <summary>
    /// Defines an Add Edit view model that performs Add Edit operations using the
    /// <see cref="TheatreReportGroupFullDTO"/>.
    /// </summary>
    public interface ITheatreReportGroupAddEditViewModel :
        IAddEditViewModel<TheatreReportGroupFullDTO>
    {
        /// <summary>
        /// Bound by the view to swallow the Enter key that a scanner sends after a scan, so it does
        /// not trigger a save.
        /// </summary>
        ICommand SuppressScanAutoEnter { get; }

        string Name { get; set; }
    }

    #endregion Exported services interface

    #region Theatre Report Group Add Edit View Model

    /// <summary>
    /// Defines an Add Edit view model that performs Add Edit
    /// operations using the <see cref="TheatreReportGroupFullDTO"/>.
    /// </summary>
    [Export(typeof(ITheatreReportGroupAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreReportGroupAddEditViewModel:
        AddEditRecordViewModel<TheatreReportGroupFullDTO>,
        ITheatreReportGroupAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// Defines the theatre service.
        /// </summary>
        private readonly ITheatreManagementDataService _theatreDataService;

        private readonly DelegateCommand _suppressScanAutoEnter;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TheatreReportGroupAddEditViewModel"/> class.
        /// </summary>
        /// <param name="theatreDataService">
        /// The theatre management data service.
        /// </param>
        /// <param name="TheatreReportGroupNameValidator">
        /// The theatre report group name validator service.
        /// </param>
        [ImportingConstructor]
        public TheatreReportGroupAddEditViewModel(
            ITheatreManagementDataService theatreDataService,
            ITheatreReportGroupNameValidator TheatreReportGroupNameValidator)
        {
            // The validator is built here instead of imported, so it always wraps the injected
            // name validator.
            this.Validator = new TheatreReportGroupValidator(TheatreReportGroupNameValidator);

            this._theatreDataService = theatreDataService;
            // The command runs nothing on purpose; binding Enter to it keeps the key from reaching
            // any other command.
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        private void DoNothing()
        {

        }

        #endregion Constructors

        public string Name
        {
            get { return this.Model.Name; }
            set
            {
                // Skips the change notification when the value is unchanged, so bindings and
                // validation do not run again for nothing.
                if (this.Model.Name != value)
                {
                    this.Model.Name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        #region Methods

        /// <summary>
        /// Gets the save permission to perform.
        /// </summary>
        /// <returns>
        /// The <b>PermissionEnum</b> to perform.
        /// </returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Adding and editing are checked against separate permissions, so a user may be able
            // to add groups without being able to edit them.
            if (!this.IsEditing)
            {
                return PermissionEnum.TheatreReportGroupAdd;
            }
            else
            {
                return PermissionEnum.TheatreReportGroupEdit;
            }
        }

        /// <summary>
        /// Dispatches the request to save the entity.
        /// </summary>
        /// <param name="onSaved">
        /// The action to perform upon save.
        /// </param>
        protected override void DispatchSaveRequest(Action<TheatreReportGroupFullDTO> onSaved)
        {
            // Create the request
            SaveTheatreReportGroupRequest request = new SaveTheatreReportGroupRequest()
            {
                Entity = this.Model
            };

            // Dispatch the request
            this.DataService.DispatchRequest<SaveTheatreReportGroupRequest, TheatreReportGroupResponse>(
                request, response => onSaved(response.Entity));
        }

        /// <summary>
        /// Called when this view model is navigated to from a navigator in add mode.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
           // The base setup runs first, so the title set next is not overwritten by it.
           base.OnNavigateToViewForAdding();

           base.Title = "Add Theatre Report Group";
        }

        protected override void CreateDefaultModel()
        {
            // New groups start active. Without this default a fresh record would be saved as
            // inactive.
            this.Model = new TheatreReportGroupFullDTO() { IsActive = true};
        }

        /// <summary>
        /// Called when this view model is navigated to from a navigator in edit mode.
        /// </summary>
        /// <param name="id">The
        /// <see cref="Guid"/> of the record to edit.</param>
        /// <param name="callback">
        /// The action to perform at continuation after view configured for editing.
        /// </param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set before the asynchronous load, so it shows while the record is still
            // being fetched.
            this.Title = "Edit Theatre Report Group";

            // Create the request
            GetTheatreReportGroupRequest request = new GetTheatreReportGroupRequest()
            {
                EntityId = id
            };

            // Dispatch the request
            this.DataService.DispatchRequest<GetTheatreReportGroupRequest, TheatreReportGroupResponse>(
                request, response => { this.Model = response.Entity; callback(); });
        }

        #endregion Methods
    }

    #endregion Theatre Report Group Add Edit View Model
}
