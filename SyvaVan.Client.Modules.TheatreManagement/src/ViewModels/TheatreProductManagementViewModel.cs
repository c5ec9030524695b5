namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Theatre;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Theatre;
    using SyvaVan.Common.TransferObjects.Theatre;

    #region Exported View Model Interface
    /// <summary>
    /// Defines a Search Management view model that performs Search Management 
    /// operations using the <see cref="TheatreProductHeaderDTO"/>.
    /// </summary>
    public interface ITheatreProductManagementViewModel :
        ISearchResultsViewModel<TheatreProductFilterDTO, TheatreProductHeaderDTO>
    {
        /// <summary>
        /// Gets the edit command.
        /// </summary>
        ICommand EditCommand { get; }

        /// <summary>
        /// Opens the filter popup. The popup edits this view model's Filter instance.
        /// </summary>
        ICommand FilterCommand { get; }

    }
    #endregion Exported View Model Interface

    #region Theatre Product Management View Model

   
    /// <summary>
    /// Defines a navigation oriented view model for managing the Theatre Product.
    /// </summary>
    [Export(typeof(ITheatreProductManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreProductManagementViewModel :
        SearchResultsViewModel<TheatreProductFilterDTO, TheatreProductHeaderDTO>,
        ITheatreProductManagementViewModel
    {
        #region Fields

        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="TheatreProductManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public TheatreProductManagementViewModel()
        {
            // CanEdit depends on the selected result, so OnSelectedResultChanged must raise
            // CanExecuteChanged or the button stays stale.
            _editCommand = new DelegateCommand(
                this.Edit, this.CanEdit);
            _filterCommand = new DelegateCommand(
                this.FilterTheatreProduct);
        }

        #endregion Constructors

        #region Command Properties

        /// <summary>
        /// Gets the search edit command.
        /// </summary>
        /// <value>
        /// The <see cref="DelegateCommand"/>
        /// search edit command.
        /// </value>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        #endregion Command Properties

        #region Can Command Methods
        /// <summary>
        /// Only active records can be edited. Inactive ones must be activated first.
        /// </summary>
        private bool CanEdit()
        {
            return this.SelectedResult != null
                && this.SelectedResult.IsActive
                && this.AuthorizationService.HasPermission(PermissionEnum.TheatreProductEdit);
        }
        #endregion Can Command Methods

        #region Command Methods

        /// <summary>
        /// Performs the edit command on the search result.
        /// </summary>
        private void Edit()
        {
            // Execute can be called without checking CanExecute first, so the rule is checked
            // again here instead of opening an editor for a record that cannot be edited.
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            UriQuery uri = new UriQuery();
            // The id goes in the query string as text; the add/edit view model reads it and loads
            // the record in edit mode.
            uri.Add(@"id", this.SelectedResult.Id.ToString());
            this.NavigateToView(@"PopupRegion", @"TheatreProductAddEditView", uri);
        }

        
        /// <summary>
        /// Gets the filter command.
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Perform the filter Theatre Product command.
        /// </summary>
        private void FilterTheatreProduct()
        {
            // Passes the same Filter object to the popup, so edits made in it change this view
            // model's search filter.
            this.NavigateToView(@"PopupRegion", @"TheatreProductFilterView", null, this.Filter);
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance can deactivate.
        /// </summary>
        protected override bool CanDeactivate()
        {
            // Deactivation is offered only for active records, and activation only for inactive
            // ones, so a record never shows both actions at once.
            return this.SelectedResult != null
                 && this.SelectedResult.IsActive
                 && this.AuthorizationService.HasPermission(PermissionEnum.TheatreProductRemove);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can activate.
        /// </summary>
        protected override bool CanActivate()
        {
            return this.SelectedResult != null
                 && !this.SelectedResult.IsActive
                 && this.AuthorizationService.HasPermission(PermissionEnum.TheatreProductRecover);
        }

        #region Method Overrides

        /// <summary>
        /// Occurs when the result selected from the search view.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The base call comes first so its command refresh happens; then the edit command,
            // which only this class knows about, is refreshed too.
            base.OnSelectedResultChanged();

            // Raise can executed changed on the edit command
            _editCommand.RaiseCanExecuteChanged();
        }

        #endregion Method Overrides

        #region Dispatchers

        /// <summary>
        /// Dispatches the request to perform the search.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<TheatreProductHeaderDTO>> callback)
        {
            // Create the request
            SearchTheatreProductRequest request = new SearchTheatreProductRequest()
            {
                EntityFilter = this.Filter
            };

            // Dispatch the request
            this.DataService.DispatchRequest<SearchTheatreProductRequest, TheatreProductSearchResponse>(
                request, response => callback(response));
        }

        /// <summary>
        /// Dispatches the request to deactivate.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        protected override void DispatchDeactivateRequest()
        {
            // Create the request
            DeactivateTheatreProductRequest request = new DeactivateTheatreProductRequest()
            {
                EntityId = this.SelectedResult.Id
            };

            // Dispatch the request
            this.DataService.DispatchRequest<DeactivateTheatreProductRequest, EmptyResponse>(
                request, response => this.OnDispatchedDeactivateRequest(response));
        }

        /// <summary>
        /// Dispatches the request to activate.
        /// </summary>
        /// <param name="callback">The callback.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Create the request
            ActivateTheatreProductRequest request = new ActivateTheatreProductRequest()
            {
                EntityId = this.SelectedResult.Id
            };

            // Dispatch the request
            this.DataService.DispatchRequest<ActivateTheatreProductRequest, EmptyResponse>(
            request, response => callback(response));
        }

        #endregion Dispatchers

        #region Presentation Properties

        /// <summary>
        /// Gets the title for the view model.
        /// </summary>
        public override string Title
        {
            get { return @"Theatre Product"; }
        }
        #endregion

    }
    #endregion Theatre Product Management View Model
}
