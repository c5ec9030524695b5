/*
 * Drives the add and edit form for a non-conformance reason, whose model is a
 * NonConformanceReasonFullDTO holding a description and a list of module links. When view data is
 * set up, the modules are fetched asynchronously and wrapped as selectable ModuleViewModel rows,
 * headed by a synthetic row that switches every row at once. While the form is open, the rows'
 * IsSelected flags are the working state. The model's Modules list is rebuilt from them only just
 * before the save request is sent. Editing loads the entity from the server and replaces the
 * model, while adding starts from an active model with an empty module list.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using SyvaVan.Common.TransferObjects;
    using FluentValidation;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.SettingsManagement.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Admin;
    using Common.TransferObjects.Admin;
    using SyvaVan.Common.Validation.Admin;

    /// <summary>
    /// A view model for the <see cref="View.NonConformanceAddEditView"/> view.
    /// This needs to be public for MEF.
    /// </summary>
    [Export(typeof(INonConformanceAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceAddEditViewModel : AddEditRecordViewModel<NonConformanceReasonFullDTO>,
        INonConformanceAddEditViewModel
    {
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// Id of the synthetic "Apply To All Modules" row. It is drawn fresh for each instance with
        /// Guid.NewGuid, so the selection and save logic can tell that row apart from the fetched
        /// modules by id alone.
        /// </summary>
        private Guid                                    allModulesDummyId;
        /// <summary>
        /// Selectable rows shown in the view: the synthetic row first, then the fetched modules.
        /// InitModules fills them and UpdateModelModuleBeforeSave reads them back.
        /// </summary>
        private ObservableCollection<ModuleViewModel>   _modules;

        /// <summary>
        /// Initializes a new instance of the <see cref="NonConformanceAddEditViewModel"/> class.
        /// </summary>
        /// <param name="settingsManDataService"></param>
        [ImportingConstructor]
        public NonConformanceAddEditViewModel(ISettingsManagementDataService settingsManDataService)
        {
            _settingsManDataService = settingsManDataService;
            _modules = new ObservableCollection<ModuleViewModel>();
            ModuleSelectedCommand = new DelegateCommand<ModuleViewModel>(ModuleSelected);
            Validator = new NonConformanceReasonValidator();

            allModulesDummyId = Guid.NewGuid();
        }
        public ICommand ModuleSelectedCommand { get; private set; }

        public bool ShowStorageCabinetModule
        {
            get
            {
                // Read from the authorization service on every get. No change notification is
                // raised for it here.
                return this.AuthorizationService.IsStorageCabinetModuleLicenced;
            }
        }

        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                // Writes to the model and raises PropertyChanged only when the text differs, so
                // rebinding the same value fires nothing.
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public ObservableCollection<ModuleViewModel> Modules
        {
            get { return _modules; }
        }

        /// <summary>
        /// Handler for ModuleSelectedCommand that flips the given row: whatever its IsSelected is
        /// now, the opposite is written, and a null parameter does nothing. For the synthetic row,
        /// every row in _modules, the synthetic one included, gets the opposite of the synthetic
        /// row's current state. For example, with the synthetic row unselected, all rows become
        /// selected.
        /// </summary>
        private void ModuleSelected(ModuleViewModel parameter)
        {
            if (parameter != null)
            {
                if (parameter.IsSelected == false)
                {
                    if (parameter.Id == allModulesDummyId)
                    {
                        foreach(ModuleViewModel tmpItem in _modules)
                        {
                            tmpItem.IsSelected = true;
                        }

                    }
                    else
                    {
                        // The row is looked up again by id in _modules, and First throws if no row
                        // has that id.
                        ModuleViewModel oItem = _modules.First(x => x.Id == parameter.Id);
                        oItem.IsSelected = true;
                    }
                }
                else
                {
                    if (parameter.Id == allModulesDummyId)
                    {
                        foreach(ModuleViewModel tmpItem in _modules)
                        {
                            tmpItem.IsSelected = false;
                        }

                    }
                    else
                    {
                        ModuleViewModel oItem = _modules.First(x => x.Id == parameter.Id);
                        oItem.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the module rows. Clearing first means a repeated call does not append
        /// duplicates. The rows themselves are added by the callback once the asynchronous module
        /// fetch completes.
        /// </summary>
        private void InitModules()
        {
            this._modules.Clear();

            this.AddAsyncInitAction<IList<ForeignKeyItem>>(
                _settingsManDataService.GetNonConformModules,
                list =>
                {
                    ForeignKeyItem allModulesDummy = new ForeignKeyItem { Id = allModulesDummyId, Description = "Apply To All Modules" };
                    // The synthetic row always starts unselected and sits at index zero, ahead of
                    // the real modules sorted by description.
                    this._modules.Add(new ModuleViewModel(false, allModulesDummy));

                    foreach (var module in list.OrderBy(x => x.Description))
                    {
                        // A module starts selected when the model already links a module with the
                        // same id, so an edited reason shows its saved modules ticked.
                        this._modules.Add(new ModuleViewModel(this.Model.Modules.Any(x => x.Id == module.Id), module));
                    }
                    // An empty model id marks a new record. Its default selection is the row
                    // described "Administration", and First throws if the fetched list has no such
                    // entry.
                    if (this.Model.Id == Guid.Empty)
                    {
                        this._modules.First(x => x.Description == "Administration").IsSelected = true;
                    }
                });
        }

        /// <summary>
        /// Replaces the model's module links with the ForeignKeyItem of each selected row, skipping
        /// the synthetic row. For example, rows synthetic (selected), A (selected) and B
        /// (unselected) produce a list holding only A.
        /// </summary>
        private void UpdateModelModuleBeforeSave()
        {
            this.Model.Modules.Clear();
            foreach (ModuleViewModel item in this._modules)
            {
                if (item.IsSelected == true && item.Id != allModulesDummyId)
                {
                    this.Model.Modules.Add(item.ModuleFKI);
                }
            }
        }

        /// <summary>
        /// Performs initial tasks that must be completed before the view is initialized.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Base initialisation runs before the module rows are requested.
            this.InitModules();
        }

        /// <summary>
        /// Initializes the <see cref="View.NonConformanceAddEditView"/> view for adding a new
        /// NonConformanceM to the system.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            this.Title = "Add Non Conformance Reason";
        }

        /// <summary>
        /// Creates the default model for use within <see cref="View.NonConformanceAddEditView"/>.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // New reasons start active with an empty module list, so the Any check in InitModules
            // and the Clear in UpdateModelModuleBeforeSave have a list to work on.
            this.Model = new NonConformanceReasonFullDTO()
            {
                IsActive = true,
                Modules = new List<ForeignKeyItem>(),
            };
        }

        /// <summary>
        /// Initializes the <see cref="View.NonConformanceAddEditView"/> view for editing the selected
        /// NonConformanceM from the system.
        /// </summary>
        /// <param name="id">The unique identifier for a NonConformanceM.</param>
        /// <param name="callback">
        /// An <see cref="Action"/> to call once navigation for editing has been completed.
        /// </param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Non Conformance Reason";

            this.DataService.DispatchRequest<GetNonConformanceReasonRequest, NonConformanceReasonResponse>(
                new GetNonConformanceReasonRequest { EntityId = id },
                response =>
                {
                    // The loaded entity replaces the model wholesale, and only then does the
                    // callback signal that navigation for editing has finished.
                    this.Model = response.Entity;

                    callback();
                });
        }

        /// <summary>
        /// Gets the permission required to allow the save operation to occur.
        /// </summary>
        /// <returns>The permission required to allow the save operation to occur.</returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Not editing means adding, which needs AddSettings, while edits need EditSettings.
            if (this.IsEditing == false)
            {
                return PermissionEnum.AddSettings;
            }

            return PermissionEnum.EditSettings;
        }

        /// <summary>
        /// Dispatches the save request to the server for saving the model.
        /// </summary>
        /// <param name="onSaved">
        /// An callback to call after the save operation has completed.
        /// </param>
        protected override void DispatchSaveRequest(Action<NonConformanceReasonFullDTO> onSaved)
        {
            // This must run before the request is built, because the request carries this.Model
            // and until now the checkbox state lives only in the rows.
            this.UpdateModelModuleBeforeSave();

            this.DataService.DispatchRequest<SaveNonConformanceReasonRequest, NonConformanceReasonResponse>(
                new SaveNonConformanceReasonRequest { Entity = this.Model },
                response => onSaved(response.Entity));
        }

        /// <summary>
        /// Selectable wrapper around one ForeignKeyItem, pairing it with a local IsSelected flag
        /// that the form toggles.
        /// </summary>
        public class ModuleViewModel: ViewModel
        {
            public ModuleViewModel(bool isSelected, ForeignKeyItem module)
            {
                _isSelected = isSelected;
                _module = module;
            }

            /// <summary>
            /// Id and Description write through to the wrapped ForeignKeyItem in _module, which
            /// ModuleFKI exposes for UpdateModelModuleBeforeSave to add to the model.
            /// </summary>
            public Guid Id 
            {
                get { return this._module.Id; }
                set
                {
                    if (this._module.Id != value)
                    {
                        this._module.Id = value;
                        this.RaisePropertyChanged(() => this.Id);
                    }
                }
            }
            public string Description 
            {
                get { return this._module.Description; }
                set
                {
                    if (this._module.Description != value)
                    {
                        this._module.Description = value;
                        this.RaisePropertyChanged(() => this.Description);
                    }
                }
            }
            /// <summary>
            /// Held only in this wrapper. It reaches the model when UpdateModelModuleBeforeSave
            /// runs.
            /// </summary>
            public bool IsSelected
            { 
                get { return this._isSelected; }
                set
                {
                    if(this._isSelected != value)
                    {
                        this._isSelected = value;
                        this.RaisePropertyChanged(() => this.IsSelected);
                    }
                }
            }
            public ForeignKeyItem ModuleFKI
            { 
                get { return this._module; }
            }

            private bool _isSelected;
            private ForeignKeyItem _module;
        }

    }
}
