/*
 * Backs the add/edit popup for theatre suppliers. When adding, it loads the suppliers not yet in
 * theatre and offers two modes. Picking one of them fetches that supplier into Model; typing a new
 * one resets Model to a blank default. The two commands set IsSelectAvailableSupplier and
 * IsEnterSupplier as an opposing pair, and the supplier picker is shown only on the add path. When
 * editing, the supplier is fetched by id and entry mode is turned on. Saving marks Model
 * VisibleInTheatre and checks the edit or create permission according to IsEditing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// VM for managing an item in the Theatre Supplier
    /// </summary>
    [Export(
        typeof(ITheatreSupplierAddEditViewModel))]
    [RegionMemberLifetime(
        KeepAlive = false)]
    public class TheatreSupplierAddEditViewModel
        : AddEditRecordViewModel<
            SupplierFullDTO>,
              ITheatreSupplierAddEditViewModel
    {
        /// <summary>
        /// Filled only on the add path, by GetSuppliersNotInTheatre; stays null when editing.
        /// </summary>
        private IList<ForeignKeyItem> _suppliersNotInTheatre;
        /// <summary>
        /// Assigning a non-null item here starts a fetch that replaces Model.
        /// </summary>
        private ForeignKeyItem _selectedSupplierNotInTheatre;
        private DelegateCommand _createSupplierFromTextCommand;
        private DelegateCommand _createSupplierFromAvailableCommand;
        /// <summary>
        /// This flag and IsEnterSupplier are set as opposites by the two commands; navigation sets
        /// just one of them.
        /// </summary>
        private bool _isSelectAvailableSupplier;
        private bool _isEnterSupplier;
        /// <summary>
        /// Set true only by OnNavigateToViewForAdding and false only by the edit path.
        /// </summary>
        private bool _visibleAvailbaleSuppliers;

        [ImportingConstructor]
        public TheatreSupplierAddEditViewModel()
        {
            // No data service is injected; every request goes through the inherited DataService.
            Validator = new TheatreSupplierValidator();
            _createSupplierFromTextCommand = new DelegateCommand(CreateSupplierFromText);
            _createSupplierFromAvailableCommand = new DelegateCommand(CreateSupplierFromAvailable);
        }



        #region Properties

        public bool IsSelectAvailableSupplier
        {
            get { return _isSelectAvailableSupplier; }
            set
            {
                if (_isSelectAvailableSupplier != value)
                {
                    _isSelectAvailableSupplier = value;
                    RaisePropertyChanged(() => IsSelectAvailableSupplier);
                }
            }
        }


        public bool IsEnterSupplier
        {
            get { return _isEnterSupplier; }
            set
            {
                if(_isEnterSupplier != value)
                {
                    _isEnterSupplier = value;
                    RaisePropertyChanged(() => IsEnterSupplier);
                }
            }
        }
        
        /// <summary>
        /// List of suppliers not in theatre
        /// </summary>
        public IList<ForeignKeyItem> SuppliersNotInTheatre
        {
            get { return _suppliersNotInTheatre; }
            set
            {
                if (_suppliersNotInTheatre != value)
                {
                    _suppliersNotInTheatre = value;
                    RaisePropertyChanged(() => SuppliersNotInTheatre);
                }
            }
        }

        /// <summary>
        /// selected supplier
        /// </summary>
        public ForeignKeyItem SelectedSupplierNotInTheatre
        {
            get { return _selectedSupplierNotInTheatre; }
            set
            {
                if (_selectedSupplierNotInTheatre != value)
                {
                    _selectedSupplierNotInTheatre = value;

                    // Only a non-null selection fetches; clearing it leaves Model as it is. The
                    // fetch replaces Model and then reruns InitViewData. The notice below is
                    // raised right after the request is dispatched, which may be before Model is
                    // replaced.
                    if (_selectedSupplierNotInTheatre != null)
                    {
                        // get theatre supplier
                        GetTheatreSuplier(_selectedSupplierNotInTheatre.Id, () => InitViewData());
                    }

                    RaisePropertyChanged(() => SelectedSupplierNotInTheatre);
                }
            }
        }


        /// <summary>
        /// Lead time
        /// </summary>
        public int LeadTime
        {
            // Reads Model directly, so the value follows Model whenever a fetch or reset replaces
            // it.
            get { return Model.LeadTime; }
            set
            {
                if (Model.LeadTime != value)
                {
                    Model.LeadTime = value;
                    RaisePropertyChanged(() => LeadTime);
                }
            }
        }

        public bool VisibleAvailbaleSuppliers
        {
            get { return _visibleAvailbaleSuppliers; }
            set
            {
                if(_visibleAvailbaleSuppliers != value)
                {
                    _visibleAvailbaleSuppliers = value;
                    RaisePropertyChanged(() => VisibleAvailbaleSuppliers);
                }
            }
        }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public ICommand CreateSupplierFromTextCommand { get { return _createSupplierFromTextCommand; } }
        public ICommand CreateSupplierFromAvailbaleCommand { get { return _createSupplierFromAvailableCommand; } }

        /// <summary>
        /// The order matters: the blank model is created first, then the selection is cleared to
        /// null. A null selection starts no fetch, so the blank model survives.
        /// </summary>
        void CreateSupplierFromText()
        {
            CreateDefaultModel();
            IsEnterSupplier = true;
            IsSelectAvailableSupplier = false;
            SelectedSupplierNotInTheatre = null;
        }


        /// <summary>
        /// Model is left unchanged; the typed values stay until a supplier is picked.
        /// </summary>
        void CreateSupplierFromAvailable()
        {
            IsSelectAvailableSupplier = true;
            IsEnterSupplier = false;
        }

        #endregion

        /// <summary>
        /// True IsEditing means an existing supplier, which needs the edit permission; otherwise
        /// the create permission applies.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (IsEditing)
            {
                return PermissionEnum.TheatreSupplierEdit;
            }
            else
            {
                return PermissionEnum.TheatreSupplierCreate;
            }
        }

        protected override void DispatchSaveRequest(Action<SupplierFullDTO> onSaved)
        {
            // We are creating or editing a Theatre Supplier, so VisibleInTheatre are true
            Model.VisibleInTheatre = true;

            // The callback passes on the server's returned entity rather than the local Model.
            DataService.DispatchRequest(
                new SaveSupplierRequest()
                {
                    Entity = Model
                },
                (SupplierResponse response) =>
                {
                    onSaved(response.Entity);
                });
        }


        protected override void OnNavigateToViewForAdding()
        {
            // The base runs first, then the title, the mode flags and the list load, so the picker
            // starts visible and in select mode.
            base.OnNavigateToViewForAdding();

            Title = "Add Theatre Supplier";
            VisibleAvailbaleSuppliers = true;
            IsSelectAvailableSupplier = true;
            GetSuppliersNotInTheatre();
        }

        private void GetSuppliersNotInTheatre()
        {
            // This overload returns the response directly, so SuppliersNotInTheatre is set before
            // the method returns, unlike the callback-based requests elsewhere.
            SupplierListResponse response = DataService.DispatchRequest<GetSuppliersNotInTheatreRequest, SupplierListResponse>(
                    new GetSuppliersNotInTheatreRequest() { });

            SuppliersNotInTheatre = response.Entities;
        }

        protected override void CreateDefaultModel()
        {
            // Name starts as an empty string and Contact as a new object, so bindings on the name
            // and contact fields have something to read; VisibleInTheatre starts true.
            Model = new SupplierFullDTO
            {
                IsActive = true,
                Name = string.Empty,
                VisibleInTheatre = true,
                Contact = new ContactFullDTO()
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The fetch is asynchronous, but the flags below are set at once rather than waiting
            // for it: the picker is hidden and entry mode is on.
            Title = "Edit Theatre Supplier";

            // get theatre supplier
            GetTheatreSuplier(id, callback);
            VisibleAvailbaleSuppliers = false;
            IsEnterSupplier = true;
        }


        /// <summary>
        /// Shared by the edit path, which passes the navigation callback, and by the picker, which
        /// passes a rerun of InitViewData. Model is replaced before the callback is invoked, and
        /// both callers pass a non-null callback.
        /// </summary>
        private void GetTheatreSuplier(Guid id, Action callback)
        {
            DataService.DispatchRequest(
                new GetSupplierRequest() { EntityId = id },
                (SupplierResponse response) =>
                {
                    Model = response.Entity;
                    callback.Invoke();
                });
        }

      

    }
}
