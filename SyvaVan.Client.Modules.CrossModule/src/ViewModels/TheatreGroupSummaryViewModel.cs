/*
 * Shows theatre groups sorted by name and opens a popup with the items of a selected group.
 * Navigating to the view and RefreshCommand both run GetSummary, which requests the summary and
 * replaces Results with a new sorted collection. Replacing Results also refreshes LastRefreshDate.
 * Setting SelectedResult re-evaluates OpenItemsCommand, which is enabled only for a selected group
 * with SSDLevel above zero. It passes the group id to TheatreGroupSummaryItemView in PopupRegion.
 * Activating the view publishes EnableControl on SessionUserControlEvent and deactivating it
 * publishes DisableControl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(ITheatreGroupSummaryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreGroupSummaryViewModel : NavigationAwareViewModel, ITheatreGroupSummaryViewModel
    {

        #region Fields
        private DelegateCommand _refreshCommand;
        private DelegateCommand _openItemsCommand;
        private TheatreGroupSummaryDTO _selectedResult;
        /// <summary>
        /// Replaced wholesale on each load, never edited in place.
        /// </summary>
        private ObservableCollection<TheatreGroupSummaryDTO> _results;
        #endregion

        [ImportingConstructor]
        public TheatreGroupSummaryViewModel()
        {
            this._refreshCommand = new DelegateCommand(GetSummary);
            this._openItemsCommand = new DelegateCommand(OpenItems, CanOpenItems);
        }

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                return this._refreshCommand;
            }
        }
        public System.Windows.Input.ICommand OpenItemsCommand
        {
            get
            {
                return this._openItemsCommand;
            }
        }

        public string Title
        {
            get { return "Theatre Group Summary"; }
        }

        /// <summary>
        /// The setter compares by reference; every load builds a new collection, so each one raises
        /// change notices for both Results and LastRefreshDate.
        /// </summary>
        public ObservableCollection<TheatreGroupSummaryDTO> Results
        {
            get
            {

                return _results;
            }
            set
            {
                if (this._results != value)
                {
                    this._results = value;
                    this.RaisePropertyChanged(() => Results);
                    this.RaisePropertyChanged(() => LastRefreshDate);
                }
            }
        }

        public string LastRefreshDate
        {
            // Computed at read time and not stored; because it is announced together with Results,
            // the view reads it just after each load and shows only the time of day.
            get { return "Last Refreshed At: " + GetCurrentDateAndTimeInRegion().ToLongTimeString(); }
        }

        private void GetSummary()
        {
            this.DataService.DispatchRequest<GetTheatreGroupSummaryRequest, TheatreGroupSummaryResponse>(
                new GetTheatreGroupSummaryRequest(),
                response =>
                {
                    DisplaySummary(response.Summary);


                });
        }

        private void DisplaySummary(IList<TheatreGroupSummaryDTO> locations)
        {
            // Sorting by Name happens client-side; OrderBy throws if the response list is null.
            Results = new ObservableCollection<TheatreGroupSummaryDTO>(locations.OrderBy(x => x.Name));

        }
        public TheatreGroupSummaryDTO SelectedResult
        {
            get
            {
                return _selectedResult;
            }
            // Only commands are refreshed here; the open-items command reads this value when it
            // re-checks.
            set
            {
                if (this._selectedResult != value)
                {
                    _selectedResult = value;
                    this._openItemsCommand.RaiseCanExecuteChanged();

                }
            }
        }

        private bool CanOpenItems()
        {
            // For example a group with SSDLevel 0 keeps the command disabled, and SSDLevel 1
            // enables it.
            return (SelectedResult != null && SelectedResult.SSDLevel > 0);
        }

        private void OpenItems()
        {
            var parameters = new UriQuery();

            // The group id goes as the "id" query parameter; TheatreGroupSummaryItemViewModel
            // reads it with GetIdFromContext.
            parameters.Add("id", SelectedResult.Id.ToString());

            this.NavigateToView("PopupRegion", "TheatreGroupSummaryItemView", parameters, null);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            // The base navigation runs first, then the summary is loaded.
            base.OnNavigatedToView(navigationContext, callback);

            this.GetSummary();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Publishes EnableControl after base activation; deactivation publishes DisableControl
            // before calling the base, so the two stay paired around the view's active time.
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EnableControl);
        }

        protected override void OnViewDeactivated()
        {

            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.DisableControl);
            base.OnViewDeactivated();
        }

    }
}
