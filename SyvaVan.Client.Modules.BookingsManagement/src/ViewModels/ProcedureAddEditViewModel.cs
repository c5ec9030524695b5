/*
 * A view model for adding or editing one procedure record, held as a ProcedureFullDTO in the
 * inherited Model. On navigation it reads FromFunction to set loan-kit mode; adding then builds
 * the extras list from the current model, while editing first loads the procedure from the server.
 * InitViewData queues asynchronous loads of the chapter and speciality lookups. Every available
 * procedure extra is wrapped in a ProcedureExtraViewModel, pre-selected when the model already
 * links it. On save, the selected wrappers are copied back into Model.ProcedureExtras before the
 * save request is sent.
 */
namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using FluentValidation;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Validation.Admin;
    using SyvaVan.Common.Validation.Admin.CustomValidation;
    using SyvaVan.Common.TransferObjects.Bookings;
    using SyvaVan.Client.Modules.BookingsManagement.Services;
    using System.Collections.Generic;
    using SyvaVan.Client.Infrastructure.Extensions;

    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false tells Prism to drop the view from its
    /// region once it is deactivated, so each navigation gets a fresh instance.
    /// </summary>
    [Export(typeof(IProcedureAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ProcedureAddEditViewModel : AddEditRecordViewModel<ProcedureFullDTO>, IProcedureAddEditViewModel
    {
        #region Backing Fields
        /// <summary>
        /// Backs ClearSelectionCommand; the string parameter names the field to clear.
        /// </summary>
        private DelegateCommand<string> _clearSelectionCommand;

        private readonly ILookupsDataService _lookupsDataService;
        private readonly IBookingsManagementDataService _bookingsManagementDataService;

        private ObservableCollection<LookupHeaderDTO> _chapterList;
        private ObservableCollection<LookupHeaderDTO> _specialityList;
        #endregion

        /// <summary>
        /// MEF supplies the services; the code validator is passed into the ProcedureValidator
        /// assigned to Validator.
        /// </summary>
        [ImportingConstructor]
        public ProcedureAddEditViewModel(ILookupsDataService lookupsDataService, IProcedureCodeValidator procedureCodeValidator, IBookingsManagementDataService bookingsManagementDataService)
        {
            _lookupsDataService = lookupsDataService;
            _bookingsManagementDataService = bookingsManagementDataService;

            _clearSelectionCommand = new DelegateCommand<string>(ClearSelection);
            // Created once here and never replaced, since ProcedureExtras has no setter;
            // InitProcedureExtras clears and refills this same instance so bindings stay attached.
            _procedureExtras = new ObservableCollection<ProcedureExtraViewModel>();

            ProcedureExtraSelectedCommand = new DelegateCommand<ProcedureExtraViewModel>(ProcedureExtraSelected);
            ProcedureExtraDefaultCommand = new DelegateCommand<ProcedureExtraViewModel>(ProcedureExtraDefault);

            Validator = new ProcedureValidator(procedureCodeValidator);
        }

        public ICommand ClearSelectionCommand
        {
            get { return _clearSelectionCommand; }
        }

        public ICommand ProcedureExtraSelectedCommand { get; private set; }
        public ICommand ProcedureExtraDefaultCommand { get; private set; }

        #region Properties
        /// <summary>
        /// Code, Description, ChapterId and SpecialityId read and write Model directly and raise
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        public string Code
        {
            get { return Model.Code; }
            set
            {
                if (Model.Code != value)
                {
                    Model.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public Guid? ChapterId
        {
            get { return Model.ChapterId; }    
            set
            {
                if (Model.ChapterId != value)
                {
                    Model.ChapterId = value;
                    RaisePropertyChanged(() => ChapterId);
                }
            }
        }

        public Guid? SpecialityId
        {
            get { return Model.SpecialityId; }   
            set
            {
                if (Model.SpecialityId != value)
                {
                    Model.SpecialityId = value;
                    RaisePropertyChanged(() => SpecialityId);
                }
            }
        }

        /// <summary>
        /// Set from the navigation parameter in OnNavigatedToView; it decides whether
        /// OnChaptersLoaded picks a default chapter.
        /// </summary>
        private bool _isLoanKitView;
        public bool IsLoanKitView
        {
            get { return _isLoanKitView; }
            set
            {
                if (_isLoanKitView != value)
                {
                    _isLoanKitView = value;
                    RaisePropertyChanged(() => IsLoanKitView);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ChapterList
        {
            get { return _chapterList; }
            set
            {
                if (_chapterList != value)
                {
                    _chapterList = value;
                    RaisePropertyChanged(() => ChapterList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> SpecialityList
        {
            get { return _specialityList; }
            set
            {
                if (_specialityList != value)
                {
                    _specialityList = value;
                    RaisePropertyChanged(() => SpecialityList);
                }
            }
        }

        private ObservableCollection<ProcedureExtraViewModel> _procedureExtras;
        public ObservableCollection<ProcedureExtraViewModel> ProcedureExtras
        {
            get { return _procedureExtras; }
        }

        #endregion

        /// <summary>
        /// Toggles inclusion of an extra; a null parameter is ignored.
        /// </summary>
        private void ProcedureExtraSelected(ProcedureExtraViewModel selection)
        {
            if (selection != null)
            {
                selection.IsSelected = !selection.IsSelected;
            }
        }

        /// <summary>
        /// Toggles the default flag, which is stored on the wrapped DTO itself, so it travels with
        /// the saved model.
        /// </summary>
        private void ProcedureExtraDefault(ProcedureExtraViewModel selection)
        {
            if (selection != null)
            {
                selection.IsDefault = !selection.IsDefault;
            }
        }

        /// <summary>
        /// Must run before the save request is built, because the request sends Model as it stands.
        /// </summary>
        private void UpdateModelWithProcedureExtrasBeforeSave()
        {
            //
            // When adding new procedure extras, must not use
            // the existing ones, which are in the model for
            // one of the other procedures. Set their Id to
            // empty guids, which will force the server to create
            // brand new ones.
            //
            foreach (var item in _procedureExtras.Where(x => x.IsSelected && x.IsNew))
            {
                item.Id = Guid.Empty;
            }

            // update the selected procedure extras
            Model.ProcedureExtras = _procedureExtras.Where(x => x.IsSelected).Select(x => x.ProcedureExtra).ToList();
        }

        /// <summary>
        /// Only "SpecialityId" is handled; any other field name does nothing.
        /// </summary>
        private void ClearSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "SpecialityId":
                    SpecialityId = null;
                    break;
            }
        }

        /// <summary>
        /// Starts with an empty extras list so the FirstOrDefault lookups in InitProcedureExtras
        /// have a list to search.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new ProcedureFullDTO()
            {
                ProcedureExtras = new List<ProcedureProcedureExtraDTO>()
            };
        }

        /// <summary>
        /// IsLoanKitView is set before base navigation handling so it is already in place when
        /// later loading code reads it.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var fromFunction = GetValueFromContext("FromFunction");
            IsLoanKitView = fromFunction == "LoanKit";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Base handling runs first, then the title is set and the extras list is built against
            // the current model.
            base.OnNavigateToViewForAdding();

            Title = "Add Procedure";
            InitProcedureExtras();
        }

        /// <summary>
        /// The callback is invoked only inside the response handler, after Model has been replaced
        /// and the extras load has been queued.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Procedure";

            DataService.DispatchRequest(new GetProcedureRequest { EntityId = id }, (ProcedureResponse response) =>
            {
                // Model is replaced by the server's entity, so the property wrappers above now
                // read the loaded procedure.
                Model = response.Entity;
                InitProcedureExtras();
                callback();
            });
        }

        /// <summary>
        /// Clears any earlier wrappers, then queues the asynchronous load of all available extras.
        /// </summary>
        private void InitProcedureExtras()
        {
            _procedureExtras.Clear();
            AddAsyncInitAction<IList<ForeignKeyItem>> (_bookingsManagementDataService.GetAllParentProcedureExtras, list =>
            {
                foreach (var item in list)
                {
                    // Matching is by ProcedureExtraId against Model.ProcedureExtras when the list
                    // arrives. A match wraps the existing link as selected; no match creates a
                    // new, unselected link.
                    _procedureExtras.Add(new ProcedureExtraViewModel(item, Model.ProcedureExtras.FirstOrDefault(x => x.ProcedureExtraId == item.Id)));
                }
            });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Both lookup loads are queued after the base class's init actions; each result is
            // handled by its own callback below.
            AddAsyncInitAction(callback => _lookupsDataService.GetBookingProcedureChapterList(callback, false), OnChaptersLoaded);
            AddAsyncInitAction(callback => _lookupsDataService.GetBookingProcedureSpecialityList(callback, false), OnSpecialitiesLoaded);
        }

        /// <summary>
        /// Editing an existing record and adding a new one require different permissions.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return IsEditing
                ? PermissionEnum.Catalogue_Procedure_Edit
                : PermissionEnum.Catalogue_Procedure_Add;
        }

        protected override void DispatchSaveRequest(Action<ProcedureFullDTO> onSaved)
        {
            UpdateModelWithProcedureExtrasBeforeSave();

            // The whole model, including the rebuilt extras list, is sent in one
            // SaveProcedureRequest.
            DataService.DispatchRequest(new SaveProcedureRequest { Entity = Model }, (ProcedureResponse response) =>
            {
                // The cache invalidation happens only after the server has responded, and before
                // onSaved receives the returned entity.
                DataService.Invalidate("LookupsClient");
                onSaved(response.Entity);
            });
        }

        /// <summary>
        /// Lookups are shown sorted by description.
        /// </summary>
        private void OnChaptersLoaded(IList<LookupHeaderDTO> list)
        {
            ChapterList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            if (IsEditing)
            {
                // In edit mode the model's chapter id is passed to AddDtoIfNotInList along with a
                // callback that re-raises ChapterList.
                _chapterList.AddDtoIfNotInList(Model.ChapterId, () => RaisePropertyChanged(() => ChapterList));
            }

            // Only in loan-kit mode and only when no chapter is set: the first item flagged
            // IsDefault wins, otherwise the one described "None". If neither exists, the chapter
            // stays null. Model.ChapterId is written directly, so no ChapterId change notification
            // is raised.
            if (IsLoanKitView && !Model.ChapterId.HasValue)
            {
                var item = list.FirstOrDefault(x => x.IsDefault) ?? list.FirstOrDefault(x => x.Description == "None");
                if (item != null)
                {
                    Model.ChapterId = item.Id;
                }
            }
        }

        private void OnSpecialitiesLoaded(IList<LookupHeaderDTO> list)
        {
            // Same sorting and edit-mode handling as chapters, but no default speciality is ever
            // chosen.
            SpecialityList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            if (IsEditing)
            {
                _specialityList.AddDtoIfNotInList(Model.SpecialityId, () => RaisePropertyChanged(() => SpecialityList));
            }
        }

        /// <summary>
        /// Wraps each available extra using the same matching rule as InitProcedureExtras.
        /// </summary>
        private void OnProcedureExtrasLoaded(IList<ForeignKeyItem> list)
        {
            foreach (var item in list)
            {
                _procedureExtras.Add(new ProcedureExtraViewModel(item, Model.ProcedureExtras.FirstOrDefault(x => x.ProcedureExtraId == item.Id)));
            }
        }

        #region Inner Class
        /// <summary>
        /// One row of the extras list. It wraps a ProcedureProcedureExtraDTO; the selected state
        /// lives only in this wrapper, while Id, description and the default flag are written
        /// through to the DTO.
        /// </summary>
        public class ProcedureExtraViewModel : ViewModel
        {
            private bool _isSelected;
            private bool _isNew;

            private ProcedureProcedureExtraDTO _procedureExtra;

            /// <summary>
            /// An existing link is reused as is and starts selected. Otherwise a fresh DTO is made
            /// with a new Guid, starting unselected and marked new, and its Id is reset to
            /// Guid.Empty at save if the row was ticked.
            /// </summary>
            public ProcedureExtraViewModel(ForeignKeyItem procedureExtra, ProcedureProcedureExtraDTO existingProcedureExtra)
            {
                if (existingProcedureExtra != null)
                {
                    _procedureExtra = existingProcedureExtra;
                    _isSelected = true;
                }
                else
                {
                    _procedureExtra = new ProcedureProcedureExtraDTO()
                    {
                        Id = Guid.NewGuid(),
                        ProcedureExtraId = procedureExtra.Id,
                        ProcedureExtraDescription = procedureExtra.Description
                    };
                    _isSelected = false;
                    _isNew = true;
                }
            }

            /// <summary>
            /// The setter is what the pre-save step uses to clear Ids of newly selected links.
            /// </summary>
            public Guid Id
            {
                get { return _procedureExtra.Id; }
                set
                {
                    if (_procedureExtra.Id != value)
                    {
                        _procedureExtra.Id = value;
                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            public Guid ProcedureExtraId
            {
                get { return _procedureExtra.ProcedureExtraId; }
                set
                {
                    if (_procedureExtra.ProcedureExtraId != value)
                    {
                        _procedureExtra.ProcedureExtraId = value;
                        RaisePropertyChanged(() => ProcedureExtraId);
                    }
                }
            }

            public string Description
            {
                get { return _procedureExtra.ProcedureExtraDescription; }
                set
                {
                    if (_procedureExtra.ProcedureExtraDescription != value)
                    {
                        _procedureExtra.ProcedureExtraDescription = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            /// <summary>
            /// Not stored in the DTO; it only decides whether the DTO is included at save.
            /// </summary>
            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        RaisePropertyChanged(() => IsSelected);
                    }
                }
            }

            public bool IsDefault
            {
                get { return _procedureExtra.IsDefault; }
                set
                {
                    if (_procedureExtra.IsDefault != value)
                    {
                        _procedureExtra.IsDefault = value;
                        RaisePropertyChanged(() => IsDefault);
                    }
                }
            }

            /// <summary>
            /// Fixed at construction: true only when no existing link was found.
            /// </summary>
            public bool IsNew
            {
                get { return _isNew; }
            }

            /// <summary>
            /// Returns the same DTO instance that the pre-save step puts into
            /// Model.ProcedureExtras, so changes made through this wrapper appear in the saved
            /// model.
            /// </summary>
            public ProcedureProcedureExtraDTO ProcedureExtra
            {
                get { return _procedureExtra; }
            }
        }
        #endregion
    }
}
