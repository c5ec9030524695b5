/*
 * Lets the user pick a stock area location, then either hands the chosen location back to the
 * caller or opens a follow-up stock view. OnNavigatedToView reads an id and two flags from the
 * navigation context. InitViewData loads the location list through the data service and preselects
 * the context id once the response arrives. The OK command stays disabled until a non-empty
 * location id is set. Proceed then either publishes the matching location header and goes back, or
 * goes back and opens one of three views in the popup region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(ISelectIssueLocationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectIssueLocationViewModel : NavigationAwareViewModel, ISelectIssueLocationViewModel
    {
        #region Fields

        DelegateCommand _okCommand;
        DelegateCommand _cancelCommand;
        readonly ILookupsDataService _lookUpsDataService;

        Guid _stockAreaLocationId;
        string _stockAreaLocationName;
        /// <summary>
        /// Id read from the navigation context; a non-empty value both switches on editing mode and
        /// is preselected once the list loads.
        /// </summary>
        Guid? _idFromContext;
        bool _isEditing;
        bool _isQuickIssue;
        bool _createPickList;

        IEnumerable<StockAreaLocationHeaderDTO> _stockAreaLocationList;

        #endregion Fields

        #region Construction

        [ImportingConstructor]
        public SelectIssueLocationViewModel(ILookupsDataService lookUpsDataService)
        {
            _lookUpsDataService = lookUpsDataService;

            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _cancelCommand = new DelegateCommand(CancelSelect);
        }

        #endregion Constructors

        #region INotifyPropertyChanged

        private void CancelSelect()
        {
            GoBackCommand.Execute(null);
        }
     
        #region Title

        public string Title
        {
            get
            {
                return "Select Area Location";
            }
        }

        #endregion Title

        #region OK Command

        public System.Windows.Input.ICommand OKCommand { get { return _okCommand; } }

        #endregion OK Command

        #region Cancel Command

        public System.Windows.Input.ICommand CancelCommand { get { return _cancelCommand; } }

        #endregion Cancel Command

        #region StockAreaLocationList (IEnumerable<StockAreaLocationHeaderDTO>)

        public IEnumerable<StockAreaLocationHeaderDTO> StockAreaLocationList
        {
            get
            {
                return _stockAreaLocationList;
            }
            set
            {
                if (_stockAreaLocationList != value)
                {
                    _stockAreaLocationList = value;
                    RaisePropertyChanged(() => StockAreaLocationList);
                }
            }
        }

        #endregion StockAreaLocationList (IEnumerable<StockAreaLocationHeaderDTO>)

        #region StockAreaLocationId (Guid)

        public Guid StockAreaLocationId
        {
            get
            {
                return _stockAreaLocationId;
            }
            set
            {
                if (_stockAreaLocationId != value)
                {
                    _stockAreaLocationId = value;
                    RaisePropertyChanged(() => StockAreaLocationId);

                    // CanProceed depends on this id, so OK's enabled state is refreshed on every
                    // change; without this the button would keep its old state.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion StockAreaLocationId (Guid)
        #endregion INotifyPropertyChanged
        #region Private Methods

        /// <summary>
        /// A location counts as chosen only when the id is not Guid.Empty.
        /// </summary>
        bool CanProceed()
        {
            return _stockAreaLocationId != Guid.Empty;
        }

        void Proceed()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (!CanProceed())
                throw new InvalidOperationException();

            // The name is looked up so it can be passed on as the LocationName query value.
            _stockAreaLocationName = StockAreaLocationList.Where(x => x.Id == _stockAreaLocationId).FirstOrDefault().LocationName;

            if (_isEditing)
            {
                // In editing mode the whole selected header object is published as the event
                // payload, so subscribers receive it directly instead of through navigation
                // parameters.
                EventAggregator.GetEvent<CompositePresentationEvent<StockAreaLocationHeaderDTO>>().Publish(StockAreaLocationList.Where(x => x.Id == _stockAreaLocationId).FirstOrDefault());

                GoBack();
            }
            else
            {

                    var queryString = new UriQuery();
                    queryString.Add("LocationName", _stockAreaLocationName);
                    queryString.Add("id", _stockAreaLocationId.ToString());
                   
                   
                     // GoBack is called before the next view is requested in the popup region.
                     GoBack();

                // The flags are checked in order, so IsQuickIssue wins when both are true; with
                // neither set, the issue pick-list view opens.
                if (_isQuickIssue)
                    NavigateToView("PopupRegion", "StockQuickIssueView", queryString, null);
                else if(_createPickList)
                    NavigateToView("PopupRegion", "StockProducePickListView", queryString, null);
                else
                NavigateToView("PopupRegion", "StockIssuePickListView", queryString, null);

            }
        }

        #endregion Private Methods

        #region Overrides

        protected override void InitViewData()
        {
            base.InitViewData();

            // Clearing the id disables OK until the user picks a location or the context id is
            // applied.
            StockAreaLocationId = Guid.Empty;

            DataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(new GetStockAreaLocationsRequest { }, response =>
            {
                    // Locations are sorted by name for display.
                    StockAreaLocationList = response.Entities.OrderBy(x => x.LocationName);


                // Preselection runs inside the callback so it happens only after the list is
                // loaded; an empty Guid from the context leaves OK disabled.
                if (_idFromContext != null)
                    StockAreaLocationId = _idFromContext.Value;
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _idFromContext = GetIdFromContext(navigationContext);
            // Editing mode needs an id that is present and not Guid.Empty.
            _isEditing = _idFromContext != null && _idFromContext.Value != default(Guid);

            var isQuickIssue = GetValueFromContext("IsQuickIssue");
            // A missing or empty value means false; text that is not "true" or "false" makes
            // Boolean.Parse throw a FormatException.
            _isQuickIssue = !string.IsNullOrEmpty(isQuickIssue) && Boolean.Parse(isQuickIssue);
            var createPickList = GetValueFromContext("CreatePickList");
            _createPickList = !string.IsNullOrEmpty(createPickList) && Boolean.Parse(createPickList);
            base.OnNavigatedToView(navigationContext, callback);
        }


        #endregion Overrides
    }
}
