/*
 * Loads and saves a workstation's transfer point assignment, and picks one of two request routes
 * from the FromFunction navigation value. IsForMultiLicence is checked on both load and save, so a
 * record loaded as a licence is also saved as one. The transfer point list is queued as an init
 * action and sorted by description, while the cost centre, level and budget holder lists fill in
 * as each lookup returns. A second save command mirrors the base one and is refreshed after each
 * load and whenever the base command is.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation.Transfer;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Assigns a workstation to a transfer point with its cost codes and transfer options. Opened
    /// with an id from the workstation list; opened without one (from Theatre) it edits this
    /// workstation, as the server knows it; opened with FromFunction MultiLicence, the id is a
    /// multi-workstation licence's and the assignment is the licence's.
    /// </summary>
    [Export(typeof(ITransferWorkstationAssignAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferWorkstationAssignAddEditViewModel :
        AddEditRecordViewModel<TransferWorkstationDTO>, ITransferWorkstationAssignAddEditViewModel
    {
        private readonly IWorkstationManagementDataService _workstationManagementDataService;
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// A second command bound to Save and CanSave, refreshed after each load and alongside the
        /// base save command.
        /// </summary>
        private readonly DelegateCommand _transferSaveCommand;
        private ObservableCollection<ForeignKeyItem> _transferPointList;
        private ObservableCollection<LookupHeaderDTO> _costCentreList;
        private ObservableCollection<LookupHeaderDTO> _level1List;
        private ObservableCollection<LookupHeaderDTO> _level2List;
        private ObservableCollection<LookupHeaderDTO> _budgetHolderList;

        [ImportingConstructor]
        public TransferWorkstationAssignAddEditViewModel(IWorkstationManagementDataService workstationManagementDataService, ILookupsDataService lookupsDataService)
        {
            _workstationManagementDataService = workstationManagementDataService;
            _lookupsDataService = lookupsDataService;
            _transferSaveCommand = new DelegateCommand(Save, CanSave);
            Validator = new WorkstationAssignValidator();
        }

        public ICommand TransferSaveCommand
        {
            get { return _transferSaveCommand; }
        }

        public ObservableCollection<ForeignKeyItem> TransferPointList
        {
            get { return _transferPointList; }
            // These setters raise a change on every assignment, even of the same collection.
            set { _transferPointList = value; RaisePropertyChanged(() => TransferPointList); }
        }

        public ObservableCollection<LookupHeaderDTO> CostCentreList
        {
            get { return _costCentreList; }
            set { _costCentreList = value; RaisePropertyChanged(() => CostCentreList); }
        }

        public ObservableCollection<LookupHeaderDTO> Level1List
        {
            get { return _level1List; }
            set { _level1List = value; RaisePropertyChanged(() => Level1List); }
        }

        public ObservableCollection<LookupHeaderDTO> Level2List
        {
            get { return _level2List; }
            set { _level2List = value; RaisePropertyChanged(() => Level2List); }
        }

        public ObservableCollection<LookupHeaderDTO> BudgetHolderList
        {
            get { return _budgetHolderList; }
            set { _budgetHolderList = value; RaisePropertyChanged(() => BudgetHolderList); }
        }

        public override string Title
        {
            // The title is the same on every route.
            get { return "Transfer Workstation"; }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Only this list goes through AddAsyncInitAction; it is ordered by Description before
            // display.
            AddAsyncInitAction(_workstationManagementDataService.GetTransferWorkstationList,
                list => TransferPointList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)));
            // These four are requested directly, and each list is set whenever its reply comes, in
            // any order.
            _lookupsDataService.GetAllCostCentres(list => CostCentreList = new ObservableCollection<LookupHeaderDTO>(list), false);
            _lookupsDataService.GetAllLevel1s(list => Level1List = new ObservableCollection<LookupHeaderDTO>(list), false);
            _lookupsDataService.GetAllLevel2s(list => Level2List = new ObservableCollection<LookupHeaderDTO>(list), false);
            _lookupsDataService.GetAllBudgetHolders(list => BudgetHolderList = new ObservableCollection<LookupHeaderDTO>(list), false);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // No EntityId is set, so the server decides which workstation is loaded; there is no
            // navigation callback to run.
            Load(new GetTransferWorkstationRequest(), () => { });
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Opened from the multi-licence screen, the id is a licence id, so the licence request
            // is used.
            if (IsForMultiLicence)
            {
                Load(new GetTransferLicenceRequest { EntityId = id }, callback);
                return;
            }

            Load(new GetTransferWorkstationRequest { EntityId = id }, callback);
        }

        private bool IsForMultiLicence
        {
            // An exact, case-sensitive match; a missing or different value means the workstation
            // route.
            get { return GetValueFromContext("FromFunction") == "MultiLicence"; }
        }

        private void Load<TRequest>(TRequest request, Action callback) where TRequest : GetEntityRequest
        {
            // Both request types return TransferWorkstationResponse, so one handler serves them.
            DataService.DispatchRequest<TRequest, TransferWorkstationResponse>(request, response =>
            {
                Model = response.Entity;
                // Queried again now that Model is set, as no record existed before the reply.
                _transferSaveCommand.RaiseCanExecuteChanged();
                callback();
            });
        }

        protected override void DispatchSaveRequest(Action<TransferWorkstationDTO> onSaved)
        {
            // Follows the same route as the load, so a licence's assignment is saved with the
            // licence request.
            if (IsForMultiLicence)
            {
                DataService.DispatchRequest<SaveTransferLicenceRequest, TransferWorkstationResponse>(
                    new SaveTransferLicenceRequest { Entity = Model }, response => onSaved(response.Entity));
                return;
            }

            DataService.DispatchRequest<SaveTransferWorkstationRequest, TransferWorkstationResponse>(
                new SaveTransferWorkstationRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        protected override void SaveCommandCanExecuteChanged()
        {
            base.SaveCommandCanExecuteChanged();
            // Keeps the extra command's enabled state in step with the base save command.
            _transferSaveCommand.RaiseCanExecuteChanged();
        }
    }
}
