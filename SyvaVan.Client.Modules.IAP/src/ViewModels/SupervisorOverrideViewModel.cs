/*
 * Backs a supervisor override screen for a pack record: some properties read and write fields of
 * the PackFullDTO in Model, while the washer and reason lists and the chosen reason and washer
 * live in fields of this class. Creating a default model assigns a new PackFullDTO and then runs
 * InitViewData. InitViewData requests the washer list, and its response callback fills Washer.
 * Saving is allowed only for users holding the SaveSupervisorOverride permission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Provides a view model for the Supervisor Override page.
    /// </summary>
    [Export(typeof(ISupervisorOverrideViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class SupervisorOverrideViewModel : AddEditViewModel<PackFullDTO>, ISupervisorOverrideViewModel, INavigationAware
    {
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// MEF calls this constructor when it composes the exported ISupervisorOverrideViewModel,
        /// passing in the lookups data service.
        /// </summary>
        [ImportingConstructor]
        public SupervisorOverrideViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
        }

        /// <summary>
        /// Gets or sets Supervisor Name
        /// </summary>
        public string SupervisorName
        {
            get
            {
                return Model.ChangeImplementedBy;
            }
            set
            {
                // Writes go straight to Model.ChangeImplementedBy and raise no property change, so
                // other bindings to this value do not refresh on their own.
                if (Model.ChangeImplementedBy != value)
                {
                    Model.ChangeImplementedBy = value;
                }
            }
        }

        private string _supervisorPassword;
        /// <summary>
        /// Gets or sets Supervisor Password
        /// </summary>
        public string SupervisorPassword
        {
            get
            {
                return null;
            }
            set
            {
                if (_supervisorPassword != value)
                {
                    _supervisorPassword = value;
                }
            }
        }


        private ObservableCollection<LookupHeaderDTO> _overrideReason;
        /// <summary>
        /// Gets or sets override reason
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> OverrideReason
        {
            get
            {
                return _overrideReason;
            }

            set
            {
                // The check compares references. Assigning a new collection raises the change even
                // if it holds the same items. Editing the current collection raises nothing here,
                // because ObservableCollection reports its own item changes.
                if (this._overrideReason != value)
                {
                    this._overrideReason = value;
                    RaisePropertyChanged(() => OverrideReason);
                }
            }
        }

        /// <summary>
        /// Gets or sets override comment
        /// </summary>
        public string OverrideComment
        {
            get
            {
                return Model.ChangeReason;
            }
            set
            {
                // The value is stored as the model's ChangeReason, so it travels with the
                // PackFullDTO rather than in a field here. No change notification is raised.
                if (Model.ChangeReason != value)
                {
                    Model.ChangeReason = value;
                }
            }
        }

        private ObservableCollection<WasherHeaderDTO> _washer;
        /// <summary>
        /// Gets or sets Washer
        /// </summary>
        public ObservableCollection<WasherHeaderDTO> Washer
        {
            get
            {
                return _washer;
            }

            set
            {
                // GetAllActiveWashers replaces the whole collection, so each response swaps the
                // instance and this notification lets bound lists pick up the new one.
                if (_washer != value)
                {
                    _washer = value;
                    RaisePropertyChanged(() => Washer);
                }
            }
        }


        public string Cycle
        {
            get
            {
                return Model.ChangeReason;
            }
            set
            {
                if(Model.ChangeReason != value)
                {
                    Model.ChangeReason = value;
                }
            }
        }

        #region Selected Reason
        private string _selectedReason;
        /// <summary>
        /// Gets or sets Supervisor override reason.
        /// </summary>
        public string SelectedReason
        {
            get { return _selectedReason; }
            set
            {
                // Unlike the model-backed properties, the selected reason lives only in this view
                // model and raises a notification for each distinct value.
                if (_selectedReason != value)
                {
                    _selectedReason = value;
                    RaisePropertyChanged(() => SelectedReason);
                }
            }
        }

        #endregion

        #region Selected Washer

        /// <summary>
        /// Starts as Guid.Empty until the view assigns a washer.
        /// </summary>
        private Guid _selectedWasher;
        /// <summary>
        /// Gets or sets Selected Washer
        /// </summary>
        public Guid SelectedWasher
        {
            get
            {
                return _selectedWasher;
            }

            set
            {
                if (_selectedWasher != value)
                {
                    _selectedWasher = value;
                    RaisePropertyChanged(() => SelectedWasher);
                }

            }
        }

        #endregion
        
        protected override void InitViewData()
        {
            // The base initialisation runs first, then the washer and reason lookups are requested
            // in that order, and their results are applied through callbacks.
            base.InitViewData();
            GetAllActiveWashers();
            GetAllSupervisorOverridePackReason();
        }

        private void GetAllActiveWashers()
        {
            // Sends a GetAllWasherRequest with no properties set. The callback builds a fresh
            // collection from response.Entities, and that constructor throws if Entities is null.
            DataService.DispatchRequest<GetAllWasherRequest, WasherListResponse>(
                new GetAllWasherRequest(), response =>
                {
                    this.Washer = new ObservableCollection<WasherHeaderDTO>(response.Entities);
                });
        }

        public override void Save()
        {
            var _ = SelectedReason;
            Guid selectedWasher = SelectedWasher;
        }

        /// <summary>
        /// A new model gets no field defaults here. It also triggers loading of the washer and
        /// reason lists.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // Model is assigned before InitViewData, so the model-backed properties have an object
            // to read from.
            Model = new PackFullDTO();
            InitViewData();
        }

        public override bool CanSave()
        {
            // Depends only on the current user's permission, not on whether a reason or washer has
            // been chosen.
            return AuthorizationService.HasPermission(PermissionEnum.SaveSupervisorOverride);
        }

        protected override void DispatchSaveRequest(Action<PackFullDTO> onSaved)
        {
           
        }


        private void fr(IList<LookupHeaderDTO> list)
        {
            this.OverrideReason = new ObservableCollection<LookupHeaderDTO>(list);
        }
    }
}
