namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Collections.ObjectModel;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects;
   using SyvaVan.Common.TransferObjects.Theatre;

    #region Exported services interface

    /// <summary>
    /// Defines a filter view model for the <see cref="TheatreProductDTO"/>.
    /// </summary>
    public interface ITheatreProductFilterViewModel:
        IEditFilterSearchViewModel<TheatreProductFilterDTO>
    {
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether should or should not
        /// include the inactive records.
        /// </summary>
        bool IncludeInactive { get; set; }
        /// <summary>
        /// Product type id to filter by. Null means any product type.
        /// </summary>
        Guid? ProductType { get; set; }
        string Description { get; set; }
        #endregion
        ObservableCollection<ForeignKeyItem> ProductTypeList { get; set; }
    }

    #endregion Exported services interface

    /// <summary>
    /// Defines a filter view model for the <see cref="TheatreProductDTO"/>.
    /// </summary>
    [Export(typeof(ITheatreProductFilterViewModel))]
    public class TheatreProductFilterViewModel :
        EditFilterSearchViewModel<TheatreProductFilterDTO>,
        ITheatreProductFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Used to fetch the product type lookup list.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _productTypeList;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TheatreProductFilterViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public TheatreProductFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        #endregion Constructors

        #region Implementation of ITheatreProductFilterViewModel

        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        public string Title
        {
            get { return "Theatre Product Filter"; }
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
                // Writes straight into the shared Filter, so the next search picks up the change.
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }
        #endregion

        #region Specific Properties

        /// <summary>
        /// Gets or sets Product Type in the theatre product filter.
        /// </summary>
        public Guid? ProductType
        {
            get { return this.Filter.ProductType; }
            set
            {
                // Nullable comparison: changing the value to or from null also counts as a change.
                if (this.Filter.ProductType != value)
                {
                    this.Filter.ProductType = value;
                    this.RaisePropertyChanged(() => this.ProductType);
                }
            }
        }

        /// <summary>
        /// Gets or sets Description in the theatre product filter.
        /// </summary>
        public string Description
        {
            get { return this.Filter.Description; }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }
        #endregion

        #region Foreign Key Properties

        public ObservableCollection<ForeignKeyItem> ProductTypeList
        {
            get { return _productTypeList; }
            set
            {
                // Compared by reference, so each reload raises a change even if the contents are
                // the same.
                if (_productTypeList != value)
                {
                    _productTypeList = value;
                    RaisePropertyChanged(() => ProductTypeList);
                }
            }
        }
        #endregion

        /// <summary>
        /// The product types are fetched with doCache: false, so every time the view opens it shows
        /// the current types.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _dataService.GetAllTheatreProductTypes(list => ProductTypeList =
                new ObservableCollection<ForeignKeyItem>(list), false);
        }
    }
}
