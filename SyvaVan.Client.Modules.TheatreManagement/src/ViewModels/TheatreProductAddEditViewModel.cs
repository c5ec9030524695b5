/*
 * Supplies the add and edit form for a theatre product, exported through MEF under its interface
 * and not kept alive in its region. The Name, Cost and SupplierId properties read and write
 * straight through to the base class's Model, so the form edits the transfer object itself. In add
 * mode a default Model is created. In edit mode the record is fetched by id and then replaces
 * Model. Save sends that same Model to the server and passes the entity it returns to the onSaved
 * continuation, while the supplier choices are loaded separately through the lookups service.
 */
namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Collections.ObjectModel;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Theatre;
    using SyvaVan.Common.Responses.Theatre;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Theatre;
    using SyvaVan.Client.Infrastructure.Events;

    #region Exported View Model Interface
    public interface ITheatreProductAddEditViewModel:
        IAddEditViewModel<TheatreProductDTO>
    {
        #region Properties     
        string Name { get; set; }
        decimal? Cost { get; set; }
        Guid? SupplierId { get; set; }
        #endregion
        ObservableCollection<ForeignKeyItem> SupplierList { get; set; }
    }

    #endregion Exported View Model Interface
        [Export(typeof(ITheatreProductAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreProductAddEditViewModel :
        AddEditRecordViewModel<TheatreProductDTO>,
        ITheatreProductAddEditViewModel
    {

        #region Fields

        /// <summary>
        /// Lookups service used only to fill SupplierList; record reads and saves go through the
        /// base class's DataService instead.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _supplierList;
        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public TheatreProductAddEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        #endregion
        #region Properties
        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get { return _supplierList; }
            set
            {
                // Compares references, not contents, so assigning a new collection with the same
                // suppliers still raises the change.
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        /// <summary>
        /// Reads and writes Model directly, so Model must already be assigned before a binding
        /// touches this property.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                if (this.Model.Name != value)
                {
                    this.Model.Name = value;

                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public decimal? Cost
        {
            get
            {
                return this.Model.Cost;
            }
            set
            {
                // The comparison is on nullable decimals, so null and 0 differ: with Cost null,
                // setting 0m stores it and raises the change, and setting 0m a second time does
                // nothing.
                if (this.Model.Cost != value)
                {
                    this.Model.Cost = value;

                    this.RaisePropertyChanged(() => this.Cost);
                }
            }
        }

        public Guid? SupplierId
        {
            get
            {
                return this.Model.SupplierId;
            }
            set
            {
                if (this.Model.SupplierId != value)
                {
                    this.Model.SupplierId = value;

                    this.RaisePropertyChanged(() => this.SupplierId);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the save permission to perform.
        /// </summary>
        /// <returns>
        /// The <b>PermissionEnum</b> to perform.
        /// </returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Only the mode decides the permission: with IsEditing false the add permission is
            // returned, otherwise the edit permission.
            if (!this.IsEditing)
            {
                return PermissionEnum.TheatreProductAdd;
            }
            else
            {
                return PermissionEnum.TheatreProductEdit;
            }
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
            this.Title = "Edit Theatre Product";

            // The continuation runs only inside the response handler, after the fetched entity has
            // replaced Model, so code that runs after editing is configured sees the loaded
            // record.
            GetTheatreProductRequest request = new GetTheatreProductRequest()
            {
                EntityId = id
            };

            // Dispatch the request
            this.DataService.DispatchRequest<GetTheatreProductRequest, TheatreProductResponse>(
                request, response => { this.Model = response.Entity; callback(); });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The result replaces SupplierList with a new collection, so bindings to the list
            // refresh through the setter's notification.
            _dataService.GetSuppliers(suppliers => SupplierList = 
                new ObservableCollection<ForeignKeyItem>(suppliers), false);
        }

        /// <summary>
        /// Sends the current Model unchanged. onSaved receives the entity from the response rather
        /// than the local Model.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TheatreProductDTO> onSaved)
        {
            // Create the request
            SaveTheatreProductRequest request = new SaveTheatreProductRequest()
            {
                Entity = this.Model
            };
            // Dispatch the request
            this.DataService.DispatchRequest<SaveTheatreProductRequest, SaveTheatreProductResponse>(
                request, response => onSaved(response.Entity));
        }

        protected override void CreateDefaultModel()
        {
            // A new record starts active and with an empty Name rather than null.
            this.Model = new TheatreProductDTO() { IsActive = true, Name = string.Empty };
            this.Title = "Edit Theatre Product";
        }
        #endregion
    }
}
