namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    using System.ComponentModel.Composition;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Theatre;

    #region Exported services interface

    /// <summary>
    /// Defines a filter view model for the <see cref="TheatreReportGroupDTO"/>.
    /// </summary>
    public interface ITheatreReportGroupFilterViewModel :
        IEditFilterSearchViewModel<TheatreReportGroupFilterDTO>
    {
        /// <summary>
        /// Gets or sets a value indicating whether should or should not
        /// include the inactive records.
        /// </summary>
        bool IncludeInactive { get; set; }
        /// <summary>
        /// Name text to filter report groups by.
        /// </summary>
        string Name { get; set; }
    }

    #endregion Exported services interface

    #region Theatre Report Group Filter View Model

    /// <summary>
    /// Defines a filter view model for the <see cref="TheatreReportGroupDTO"/>.
    /// </summary>
    [Export(typeof(ITheatreReportGroupFilterViewModel))]
    public class TheatreReportGroupFilterViewModel :
        EditFilterSearchViewModel<TheatreReportGroupFilterDTO>,
        ITheatreReportGroupFilterViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TheatreReportGroupFilterViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public TheatreReportGroupFilterViewModel()
        {
        }

        #endregion Constructors

        #region Implementation of ITheatreReportGroupFilterViewModel

        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        public string Title
        {
            get { return "Theatre Report Group Filter"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether should or should not
        /// include the inactive records.
        /// </summary>
        public bool IncludeInactive
        {
            get { return this.Filter.IncludeInactive; }
            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        public string Name
        {
            get { return this.Filter.Name; }
            set
            {
                // Notifies only when the value really changes. The value is stored on the shared
                // Filter object that the search sends.
                if (this.Filter.Name != value)
                {
                    this.Filter.Name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }
        #endregion Implementation of ITheatreReportGroupFilterViewModel
    }

    #endregion Theatre Report Group Filter View Model
}
