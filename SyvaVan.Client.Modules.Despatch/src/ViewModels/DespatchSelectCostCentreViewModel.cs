/*
 * Lets the operator pick a cost centre and then issue a pack to it. InitViewData loads the cost
 * centres for the default location, sorts them by description and preselects the first. OK looks
 * up the chosen entry's description and opens DespatchIssuePackView in PopupRegion with the cost
 * centre's name and id. Cancel only goes back.
 */
namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    using Microsoft.Practices.Prism;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Responses;
    using SyvaVan.Client.Modules.Despatch.Services;


    [Export(typeof(IDespatchSelectCostCentreViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchSelectCostCentreViewModel : NavigationAwareViewModel, IDespatchSelectCostCentreViewModel
    {
        #region fields

        private DelegateCommand _okCommand;
        private DelegateCommand _despatchCancelCommand;
        private readonly IDespatchDataService _despatchDataService;

        //To store data to be displayed
        private IEnumerable<LookupHeaderDTO> _CostCentreList;
        /// <summary>
        /// Bound to the list's selection. It starts at its default value and stays there if the
        /// loaded list is empty.
        /// </summary>
        private Guid _CostCentreId;
        /// <summary>
        /// Set only by IssuePack, from the list entry whose id matches. It is never reset, so if
        /// nothing matches it keeps any earlier name, or null on first use.
        /// </summary>
        private string _CostCentreName;
        #endregion

        #region ctor

        [ImportingConstructor]
        public DespatchSelectCostCentreViewModel(
            IDespatchDataService despatchDataService)
        {

            _despatchDataService = despatchDataService;
            _okCommand = new DelegateCommand(IssuePack);
            _despatchCancelCommand = new DelegateCommand(DespatchCancel);

        }

        #endregion

        #region properties

        public string Title
        {
            get { return "Select Cost Centre"; }
        }

        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public ICommand DespatchCancelCommand
        {
            get { return _despatchCancelCommand; }
        }
        private void DespatchCancel()
        {

            GoBackCommand.Execute(null);

        }

        public IEnumerable<LookupHeaderDTO> CostCentreList
        {
            get { return _CostCentreList; }
            set
            {
                if (_CostCentreList != value)
                {
                    _CostCentreList = value;
                    RaisePropertyChanged(() => CostCentreList);
                }
            }
        }


        public Guid CostCentreId
        {
            get { return _CostCentreId; }

            set
            {
                if (_CostCentreId != value)
                {
                    _CostCentreId = value;
                    RaisePropertyChanged(() => CostCentreId);
                }
            }
        }

        #endregion

        #region methods

        private void IssuePack()
        {
            if (CostCentreList != null)
            {
               foreach(LookupHeaderDTO loc in CostCentreList)
                {
                    // The loop does not stop at a match, so with duplicate ids the last entry's
                    // description is used.
                    if (loc.Id == CostCentreId)
                    {
                        _CostCentreName = loc.Description;
                    }
                }
            }

            UriQuery nextQuery = new UriQuery
             {

                { "SelectionType", "CostCentre" },
                { "CCName", _CostCentreName },
                { "id", _CostCentreId.ToString() }
             };

            // Leaves this popup first, then navigates the same region to the issue view with the
            // query.
            GoBack();
	     NavigateToView("PopupRegion", "DespatchIssuePackView", nextQuery);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Get Cost Centre list for selection
            _despatchDataService.GetCostCentreByDefaulLocationList((list) =>
            {
                // OrderBy is deferred, so the list is a query that is sorted again each time it is
                // enumerated, including by Any and First below.
                CostCentreList = list.OrderBy(x => x.Description);
          
                if (CostCentreList.Any())
                {
                    // Preselects the first cost centre in description order, so OK works without
                    // the user touching the list.
                    CostCentreId = CostCentreList.First().Id;
                }
            });

        }


        #endregion

    }
}
