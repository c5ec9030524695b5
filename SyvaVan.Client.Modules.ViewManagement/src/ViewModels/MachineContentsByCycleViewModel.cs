/*
 * Shows the packs processed in one machine cycle. OnNavigatedToView takes the cycle id from the
 * navigation context and calls GetMachineCycleContents. That method empties Packs and, when an id
 * is present, requests the cycle's contents history and replaces Packs with the returned entities.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Machine contents by cycle view model.
    /// </summary>
    [Export(typeof(IMachineContentsByCycleViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class MachineContentsByCycleViewModel :
        NavigationAwareViewModel, IMachineContentsByCycleViewModel
    {

        private ObservableCollection<PackMachineContentDTO> _packs;
        /// <summary>
        /// Fixed title; there is no setter, so it never changes.
        /// </summary>
        private string _title = "Cycle Details";


        [ImportingConstructor]
        public MachineContentsByCycleViewModel()
        {

            // Starts empty, so the bound list is not null before a load.
            _packs = new ObservableCollection<PackMachineContentDTO>();


        }

        public string Title
        {
            get { return _title; }
        }
        /// <summary>
        /// Gets or sets the collection of packs in the cycle.
        /// </summary>
        public ObservableCollection<PackMachineContentDTO> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    RaisePropertyChanged(() => Packs);
                }
            }
        }

        #region Implementations of INavigationAware

        /// <summary>
        /// See <see cref="T:Microsoft.Practices.Prism.Regions.INavigationAware"/> for more documentation.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The load is started before the base navigation handling runs.
            GetMachineCycleContents(GetIdFromContext(navigationContext));
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion
        #region Private Methods

        private void GetMachineCycleContents(Guid? parentId)
        {

            // Cleared first, so packs from an earlier cycle are not shown; with no id, the list
            // stays empty and no request is sent.
            Packs = new ObservableCollection<PackMachineContentDTO>();

            if (parentId.HasValue)
            {
                DataService.DispatchRequest<GetMachineContentsHistoryRequest, MachineContentsHistoryResponse>(new GetMachineContentsHistoryRequest() { ParentHistoryId = parentId.Value },
                        response =>
                        {
                            // A new collection replaces the old one, so the setter raises a Packs
                            // change for the view.
                            Packs = new ObservableCollection<PackMachineContentDTO>(response.Entities);
                        });
            }


        }



        #endregion Private Methods

        protected override void InitViewData()
        {
            // Adds nothing to the base initialisation; loading happens on navigation instead.
            base.InitViewData();
        }

    }
}
