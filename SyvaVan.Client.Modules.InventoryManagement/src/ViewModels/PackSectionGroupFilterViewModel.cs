/*
 * Shows the active pack section groups as a selectable list and turns the ticked ones into the
 * filter's PackSectionGroups before running a search. When the view data is initialised, the
 * groups are loaded from the lookup service in SortOrder, wrapped unselected, and then any group
 * already held in the filter is ticked. OK rebuilds the id list from the ticks and searches. Clear
 * only unticks the boxes, leaving the filter as it was until OK is pressed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Admin;
#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IPackSectionGroupFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackSectionGroupFilterViewModel : EditFilterSearchViewModel<PackFilterDTO>, IPackSectionGroupFilterViewModel
    {
        #region Fields
        /// <summary>
        /// Lookup source for the groups; it is used only in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One wrapper per loaded group; this instance is cleared and refilled rather than
        /// replaced, so bindings keep it.
        /// </summary>
        private ObservableCollection<PackGroupSelectViewModel> _groupList;

        private DelegateCommand _okCommand;
        private DelegateCommand _clearSelectedCommand; 
        #endregion

        #region Constructors

        [ImportingConstructor]
        public PackSectionGroupFilterViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
            this._groupList = new ObservableCollection<PackGroupSelectViewModel>();

            this._okCommand = new DelegateCommand(SetFilter);
            this._clearSelectedCommand = new DelegateCommand(ClearSelected);

           
        } 
        #endregion

        #region Properties

        /// <summary>
        /// Gets the search command.
        /// </summary>
        public ICommand OKCommand
        {
            get { return this._okCommand; }
        }

        public ICommand ClearSelectedCommand
        {
            get { return this._clearSelectedCommand; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get { return "Item Group Filter"; }
        }

        public ObservableCollection<PackGroupSelectViewModel> GroupList
        {

            get { return this._groupList; }
            set
            {
                if (_groupList != value)
                {   
                    this._groupList = value;
                    this.RaisePropertyChanged(() => this.GroupList);
                }
            }

        }
        #endregion

        #region Data Members

        private void GetAvailableGroups(IList<LookupHeaderDTO> groups)
        {
            _groupList.Clear();
            foreach (var group in groups)
            {
                // Every group starts unselected; earlier filter choices are applied afterwards by
                // AddExistingFilterGroups.
                PackGroupSelectViewModel viewModel = new PackGroupSelectViewModel(group, false);
                _groupList.Add(viewModel);
            }

            AddExistingFilterGroups();

        }

        private void AddExistingFilterGroups()
        {
            // Does nothing when the filter holds no ids or no groups are loaded. Each stored id
            // ticks the first group with that Id; ids with no loaded group, such as inactive ones,
            // are ignored and dropped from the filter at the next OK.
            if (Filter.PackSectionGroups != null && Filter.PackSectionGroups.Count > 0 && _groupList.Count > 0)
            {
                foreach (Guid groupId in Filter.PackSectionGroups)
                {
                    foreach (var item in _groupList)
                    {
                        if (groupId == item.Id)
                        {
                            item.IsSelected = true;
                            break;
                        }

                    }
                }
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Affects only the checkboxes; Filter.PackSectionGroups keeps its ids until OK rebuilds
        /// them.
        /// </summary>
        private void ClearSelected()
        {
            foreach (var item in _groupList)
            {
                item.IsSelected = false;
            }
        }

        private void SetFilter()
        {
            // A new list replaces the old one each time, so with nothing ticked the filter ends
            // with an empty list rather than null. Example: ticking two of five groups stores
            // exactly those two Ids, in list order.
            Filter.PackSectionGroups = new List<System.Guid>();
            if (_groupList.Count > 0)
            {
                foreach (var item in _groupList)
                {
                    if (item.IsSelected == true)
                    {
                        Filter.PackSectionGroups.Add(item.Id);
                    }

                }
            }
            // Search comes from the base filter view model and runs with the updated Filter.
            Search();

        }
        #endregion

        #region SearchViewModel Members

        protected override void InitViewData()
        {
            base.InitViewData();

            // Groups are shown in lookup SortOrder; only active groups are loaded.
            this._dataService.GetAllPackSectionGroups(list => GetAvailableGroups(new ObservableCollection<LookupHeaderDTO>(list.OrderBy(l=> l.SortOrder))), includeInactiveRecords: false);
        }

        #endregion

        /// <summary>
        /// Selectable wrapper for one group. Id and Description are read once at construction,
        /// while equality and hashing defer to the wrapped LookupHeaderDTO, so selection state
        /// plays no part in them.
        /// </summary>
        public sealed class PackGroupSelectViewModel : NotificationObject
        {
            #region Fields

            private readonly Guid _iD;

            private readonly string _description;

            private bool _isSelected;

            private LookupHeaderDTO _model;
            #endregion

            public PackGroupSelectViewModel(LookupHeaderDTO model, bool isSelected)
            {
                _iD = model.Id;
                _description = model.Description;
                _isSelected = isSelected;
                _model = model;
            }

            public LookupHeaderDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _iD; }
            }

            public string Description
            {
                get { return _description; }
            }

            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    if (_isSelected != value)
                    {
                        _isSelected = value;

                        this.RaisePropertyChanged(() => this.IsSelected);
                    }
                }
            }


            #region Equality Members

            public override bool Equals(object obj)
            {

                if (obj is PackGroupSelectViewModel)
                {
                    PackGroupSelectViewModel other = (PackGroupSelectViewModel)obj;
                    // Two wrappers are equal when their models are equal by LookupHeaderDTO's own
                    // Equals; null or any other type yields false.
                    return _model.Equals(other._model);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
            #endregion
        }




    }
}
