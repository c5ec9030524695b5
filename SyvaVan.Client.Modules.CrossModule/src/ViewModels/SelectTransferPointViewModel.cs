/*
 * Lets the user pick a destination transfer point in a popup, then passes that choice to a
 * follow-up view chosen by the FunctionType navigation parameter. OnNavigatedToView stores the
 * function type and the user's own transfer point. It also decides whether select-all is offered
 * and whether a requestor name is required. GetTransferPointList fills TransferPointList from one
 * of four lookup queries, picked by the select-all flag and the function type. The OK command is
 * guarded by CanProceed, and each setter it depends on re-raises its can-execute state. Proceed
 * leaves this view and hands the name, id and requestor on in a query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{


    /// <summary>
    /// Provides a ViewModel for an <see cref="ISelectTransferPointViewModel"/>.
    /// </summary>
    [Export(typeof(ISelectTransferPointViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectTransferPointViewModel : NavigationAwareViewModel, ISelectTransferPointViewModel
    {
        #region Private Fields

        /// <summary>
        /// The enabled state of the OK command is recomputed by the TransferPointId, Requestor and
        /// RecordTransferRequest setters.
        /// </summary>
        private DelegateCommand _okCommand;
        private DelegateCommand _TPCancelCommand;

        private readonly ILookupsDataService _lookUpsDataService;

        private IEnumerable<ForeignKeyItem> _transferPointList;
        /// <summary>
        /// Guid.Empty means no point is selected, and CanProceed rejects it.
        /// </summary>
        private Guid _transferPointId;
        private string _transferPointName;
        /// <summary>
        /// Set from the FunctionType parameter. It decides both which list is loaded and which view
        /// Proceed opens.
        /// </summary>
        private string _functionType;
        /// <summary>
        /// The user's current transfer point. It is removed from the select-all, TransferOnwards
        /// and store-location lists, so it can't be picked as its own destination. A null value
        /// matches no item.
        /// </summary>
        private Guid? _thisTransferPoint;
        /// <summary>
        /// Taken from the region context only for TransferOnwards, and passed on only by that
        /// branch of Proceed.
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;
        private bool _recordTransferRequest;
        private string _requestor;
        private bool _canSelectAllTransferPoints;
        private bool _selectAllTransferPoints;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public SelectTransferPointViewModel(ILookupsDataService lookUpsDataService)
        {
            this._lookUpsDataService = lookUpsDataService;
            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _TPCancelCommand = new DelegateCommand(CancelTPSelect);
        }

        #endregion

        #region Public Properties

        public string Title
        {
            get { return "Select Transfer Point"; }
        }

        /// <summary>
        /// Gets the OkCommand
        /// </summary>
        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// Gets the TPCancelCommand
        /// </summary>
        public ICommand TPCancelCommand
        {
            get { return this._TPCancelCommand; }
        }

        private void CancelTPSelect()
        {
            // Cancel only goes back, without building a query or opening a follow-up view.
            base.GoBackCommand.Execute(null);
        }

        public bool CanSelectAllTransferPoints
        {
            get { return _canSelectAllTransferPoints; }
            set
            {
                if (this._canSelectAllTransferPoints != value)
                {
                    this._canSelectAllTransferPoints = value;
                    this.RaisePropertyChanged(() => this.CanSelectAllTransferPoints);
                }
            }
        }

        public bool SelectAllTransferPoints
        {
            get { return _selectAllTransferPoints; }
            set
            {
                if (this._selectAllTransferPoints != value)
                {
                    this._selectAllTransferPoints = value;
                    this.RaisePropertyChanged(() => this.SelectAllTransferPoints);
                    // Toggling switches between the full list and the function-specific list. The
                    // list is reloaded and the old choice is cleared, because that choice may not
                    // exist in the new list.
                    GetTransferPointList();
                    // reset previous selections
                    this.TransferPointId = Guid.Empty;

                }
            }
        }

        /// <summary>
        /// Gets and sets the TransferPointList
        /// </summary>
        public IEnumerable<ForeignKeyItem> TransferPointList
        {
            get { return _transferPointList; }
            set
            {
                if (_transferPointList != value)
                {
                    _transferPointList = value;
                    RaisePropertyChanged(() => TransferPointList);
                }
            }
        }
        /// <summary>
        /// Gets and sets the TransferPointId
        /// </summary>
        public Guid TransferPointId
        {
            get { return _transferPointId; }
            set
            {
                if (_transferPointId != value)
                {
                    _transferPointId = value;
                    RaisePropertyChanged(() => this.TransferPointId);

                    // The OK command depends on the selection, so its enabled state must be
                    // re-evaluated here.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string Requestor
        {
            get { return _requestor; }
            set
            {
                if (_requestor != value)
                {
                    _requestor = value;
                    RaisePropertyChanged(() => this.Requestor);

                    // CanProceed checks the requestor's length when a request is recorded, so each
                    // edit can enable or disable OK.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public bool RecordTransferRequest
        {
            get { return _recordTransferRequest; }
            set
            {
                // There is no equality check, so every assignment raises change notification and
                // re-evaluates OK, even when the value is unchanged.
                _recordTransferRequest = value;
                RaisePropertyChanged(() => RecordTransferRequest);

                _okCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region Private Methods

        private bool CanProceed()
        {
            // Example: with a point chosen and RecordTransferRequest false, OK is allowed whatever
            // the requestor is. With RecordTransferRequest true and Requestor "", OK stays blocked
            // until text is entered. _requestor must be non-null whenever RecordTransferRequest is
            // true.
            return _transferPointId != Guid.Empty && (_recordTransferRequest == false || _requestor.Length > 0);
        }

        private void Proceed()
        {
            if (!CanProceed())
                throw new InvalidOperationException();

            //set tp name for return use to display.

            if (TransferPointList != null)
            {
                // The loop doesn't stop at a match, so with duplicate ids the last description
                // wins. If nothing matches, _transferPointName keeps its earlier value.
                foreach (var item in TransferPointList)
                {
                    if (item.Id == TransferPointId)
                    {
                        _transferPointName = item.Description;
                    }
                }
            }


            var query = new UriQuery();
            query.Add("SelectionType", "TransferPoint"); // used for return view points
            query.Add("TPName", _transferPointName);
            query.Add("id", _transferPointId.ToString());
            query.Add("RequestedBy", _requestor);


            // This view is left before navigating onward. A function type that matches none of the
            // branches below ends after this step alone.
            base.GoBack();
            // Only TransferOnwards passes the workstation taken from the region context. The other
            // branches pass null.
            if (_functionType == "TransferOnwards")
            {
                //navigate to transfer Pack view to allow them to scan packs
                base.NavigateToView("PopupRegion", "TransferTransferPackView", query, _transferWorkstation);
                return;
            }
            else if (_functionType == "DespatchTransfer")
            {
                // navigate back to the location that actually initiated the export
                base.NavigateToView("PopupRegion", "DespatchTransferLocationView", query, null);
                return;
            }
            else if (_functionType == "DespatchIssue")
            {
                base.NavigateToView("PopupRegion", "DespatchIssuePackView", query, null);
                return;
            }
            else if (_functionType == "WashRoomReturns")
            {
                base.NavigateToView("PopupRegion", "ReturnPackView", query, null);
                return;
            }
            else if (_functionType == "TransferPointStoreLocation")
            {
                base.NavigateToView("PopupRegion", "TransferStoreManagementView", query, null);
                return;
            }
        }

        private void GetTransferPointList()
        {

            // Select-all takes precedence over the function type: every transfer point except the
            // user's own is loaded.
            if (_selectAllTransferPoints == true)
            {
                _lookUpsDataService.GetAllTransferPointsAll(list =>
                {
                    var allTransferPointList = new List<ForeignKeyItem>(list.ToList());
                    // remove the transfer point the users on 
                    ForeignKeyItem tpToRemove = allTransferPointList.FirstOrDefault(x => x.Id == this._thisTransferPoint);
                    // FirstOrDefault gives null when the user's own point is not in the list.
                    allTransferPointList.Remove(tpToRemove);

                    // Sorted by description for display. Unlike the default-site path, no point is
                    // preselected.
                    TransferPointList = allTransferPointList.OrderBy(x => x.Description).ToList();
                }, false);
                return;
            }

            if (_functionType == "TransferOnwards")
            {
                _lookUpsDataService.GetAllTransferPointsByTransferModuleTransferPointDisplayLevel(list =>
                {
                    var allTransferPointList = new List<ForeignKeyItem>(list.ToList());
                    // remove the transfer point the users on 
                    ForeignKeyItem tpToRemove = allTransferPointList.FirstOrDefault(x => x.Id == this._thisTransferPoint);
                    allTransferPointList.Remove(tpToRemove);

                    TransferPointList = allTransferPointList.OrderBy(x => x.Description).ToList();
                }, false);
                return;
            }
            else if (_functionType == "TransferPointStoreLocation")
            {
                // Store-location selection only offers points that allow a store location, again
                // excluding the user's own point.
                _lookUpsDataService.GetAllTransferPointsThatAllowStoreLocation(list =>
                {
                    var allTransferPointList = new List<ForeignKeyItem>(list.ToList());
                    // remove the transfer point the users on 
                    ForeignKeyItem tpToRemove = allTransferPointList.FirstOrDefault(x => x.Id == this._thisTransferPoint);
                    allTransferPointList.Remove(tpToRemove);

                    TransferPointList = allTransferPointList.OrderBy(x => x.Description).ToList();
                }, false);
                return;
            }

            // Fallback for other function types: the default site's points, with the user's own
            // point kept. The first item after sorting is preselected, e.g. "Alpha" from "Beta"
            // and "Alpha", which lets OK pass its selection check at once.
            _lookUpsDataService.GetAllTransferPointsByDefaultSite(list =>
            {
                TransferPointList = list.OrderBy(x => x.Description).ToList();

                // Guards First() against an empty lookup result, which would otherwise throw.
                if (TransferPointList.Any())
                    TransferPointId = TransferPointList.First().Id;
            }, false);
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Initialises the view data
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            GetTransferPointList();
            // Makes the OK button reflect the current selection and requestor when the view data
            // is set up.
            _okCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Perform IsNavigationTarget-driven view initialization
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <param name="callback">Callback to invoke when navigation is complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // FunctionType picks both the list source in GetTransferPointList and the follow-up
            // view in Proceed.
            _functionType = navigationContext.Parameters["FunctionType"];

            _thisTransferPoint = GetIdFromString(navigationContext.Parameters["ThisTP"]);

            // Cleared before RecordTransferRequest can turn true, so CanProceed's Length check has
            // a string to read.
            this.Requestor = string.Empty;

            if (AuthorizationService.HasPermission(PermissionEnum.CanSelectAnyTransferPoint) == true)
            {
                this.CanSelectAllTransferPoints = true;
            }
            else
            {
                this.CanSelectAllTransferPoints = false;
            }
            // Each visit starts on the function-specific list. The setter only reloads and clears
            // the selection if select-all was on.
            this.SelectAllTransferPoints = false;

            if (_functionType == "TransferOnwards")
            {
                // Clears any earlier pick, so OK stays disabled until a destination is chosen.
                this.TransferPointId = Guid.Empty;

                _transferWorkstation = base.GetDataFromRegionContext<TransferWorkstationDTO>();
                // Whether a requestor name is required comes from a setting. The cast relies on
                // SettingService also implementing ISettingsReader.
                this.RecordTransferRequest = ((ISettingsReader)SettingService).GetBooleanSetting(SettingEnum.TRANSFERLINE_CreateExportRequest);
            }
            else if (_functionType == "DespatchTransfer")
            {
                this.RecordTransferRequest = ((ISettingsReader)SettingService).GetBooleanSetting(SettingEnum.MANIFEST_CreateExportRequest);
            }
            else if (_functionType == "TransferPointStoreLocation")
            {
                // Store-location selection always uses its filtered list and never records a
                // request, overriding the permission check above.
                this.CanSelectAllTransferPoints = false;
                this.RecordTransferRequest = false;
            }
            else
            {
                this.RecordTransferRequest = false;
            }

            // The caller's callback is wrapped and runs when the base navigation finishes, after
            // the fields above are set.
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        #endregion protected methods
    }
}
