/*
 * Edits the filter for the item transfer activity report and persists it through the inherited
 * save and load hooks. Simple fields pass straight through to the inherited Filter object, but
 * start and end times are kept as DateTime values for the pickers and written to Filter as
 * TimeSpans. Transfer points, specialities and item types are picked in one shared confirmation
 * dialog: a Show method fills the dialog, records which list it opened, and the confirmed reply is
 * routed back to the matching Update method. InitViewData fills the lookup lists asynchronously,
 * so each picker stays closed until its list has arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.ComponentModel;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Enums;

using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so the container creates it and supplies the
    /// lookup data service to the importing constructor.
    /// </summary>
    [Export(typeof(IPackTransferActivityReportFilterViewModel))]
    public sealed class PackTransferActivityReportFilterViewModel : ReportFilterSearchViewModel<ReportPackTransferActivityFilterDTO>, IPackTransferActivityReportFilterViewModel
    {
        #region Nested Classes definition

        /// <summary>
        /// Notifying holder for one typed lookup entry; a change notification fires only when a
        /// setter receives a different value.
        /// </summary>
        public sealed class TypeIdentifierViewModel : NotificationObject
        {
            #region Fields

			private TrackedEntityTypeEnum _type;
            private string _name;
            private bool _isActive;
            private Guid _id;

            #endregion

            #region Constructors

            public TypeIdentifierViewModel()
            {
            }

            #endregion

            #region Properties

			public TrackedEntityTypeEnum Type
            {
                get { return _type; }
                set 
                { 
                    if (_type != value)
                    {
                        _type = value;

                        RaisePropertyChanged(() => Type);
                    }
                }
            }

            public string Name
            {
                get { return _name; }
                set
                {
                    if (_name != value)
                    {
                        _name = value;

                        RaisePropertyChanged(() => Name);
                    }
                }
            }

            public bool IsActive
            {
                get { return _isActive; }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;

						RaisePropertyChanged(() => IsActive);
                    }
                }
            }

            public Guid Id
            {
                get { return _id; }
                set
                {
                    if (_id != value)
                    {
                        _id = value;

                        RaisePropertyChanged(() => Id);
                    }
                }

            }

            #endregion

            #region Methods

			/// <summary>
			/// Maps Name to Description and copies Id and IsActive; Type is not carried into the
			/// ForeignKeyItem.
			/// </summary>
			public ForeignKeyItem ToForeignKeyItem()
        	{
				var result = new ForeignKeyItem
				{
					Id = _id,
					Description = _name,
					IsActive = _isActive
				};

        		return result;
        	}

        	#endregion
        }

		/// <summary>
		/// Records which list the shared dialog was opened for, because the dialog's reply does not
		/// say which list it belongs to.
		/// </summary>
		private enum MultiSelectEnum
        {
			TransferPoint,
			Speciality,
			ItemType,
        }

        #endregion

        #region Fields
		private readonly ILookupsDataService _dataService;

		private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// Set by each Show method just before the dialog is raised and read by
        /// HandleMultiSelectResponse when the reply arrives.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request serves all three pickers, so only one selection dialog's reply is
        /// expected at a time.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Stays null until the matching data service callback runs; the Show methods return early
        /// while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Picker values for the time bounds; Filter holds only their TimeSpan form, so these
        /// fields are the only DateTime copies.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

	    #endregion

        #region Constructors

		/// <summary>
		/// Commands are created here with no can-execute check, so the buttons stay enabled even
		/// before the lookup lists arrive.
		/// </summary>
		[ImportingConstructor]
        public PackTransferActivityReportFilterViewModel(ILookupsDataService dataService)
        {
			_dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties

        public ICommand SelectTransferPointCommand
        {
			get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
			get { return _selectItemTypeCommand; }
        }

		public string Title
		{
			get { return "Item Transfer Activity Report Filter"; }
		}
	 
		public DateTime? DateFrom
		{
			get { return Filter.DateFrom; }
			set
			{
				if (Filter.DateFrom != value)
				{
					Filter.DateFrom = value;
					RaisePropertyChanged(() => DateFrom);
				}
			}
		}
	 
		public DateTime? DateTo
		{
			get { return Filter.DateTo; }
			set
			{
				if (Filter.DateTo != value)
				{
					Filter.DateTo = value;
					RaisePropertyChanged(() => DateTo);
				}
			}
		}

        /// <summary>
        /// Writes both the picker value and its TimeSpan form on Filter, so the two stay in step
        /// whenever the time changes through this property.
        /// </summary>
        public DateTime? TimeFrom
		{
			get { return _timeFrom; }
			set
			{
				if (_timeFrom != value)
				{
					_timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
		            RaisePropertyChanged(() => TimeFrom);
				}
			}
		}

        public DateTime? TimeTo
		{
			get { return _timeTo; }
			set
			{
				if (_timeTo != value)
				{
					_timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
					RaisePropertyChanged(() => TimeTo);
				}
			}
		}

		public string Description
        {
			get { return Filter.Description; }
			set
			{
				if (Filter.Description != value)
				{
					Filter.Description = value;
					RaisePropertyChanged(() => Description);
				}
			}
        }
	 
		public ReportFilterTypeEnum DescriptionFilterType
		{
			get { return Filter.DescriptionFilterType; }
			set
			{
				if (Filter.DescriptionFilterType != value)
				{
					Filter.DescriptionFilterType = value;
					RaisePropertyChanged(() => DescriptionFilterType);
				}
			}
		}

		public string UniqueCode
		{
			get { return Filter.UniqueCode; }
			set
			{
				if (Filter.UniqueCode != value)
				{
					Filter.UniqueCode = value;
					RaisePropertyChanged(() => UniqueCode);
				}
			}
		}

		public string UserCode
		{
			get { return Filter.UserCode; }
			set
			{
				if (Filter.UserCode != value)
				{
					Filter.UserCode = value;
					RaisePropertyChanged(() => UserCode);
				}
			}
		}

		public string GIAI
		{
			get { return Filter.GIAI; }
			set
			{
				if (Filter.GIAI != value)
				{
					Filter.GIAI = value;
					RaisePropertyChanged(() => GIAI);
				}
			}
		}

        public int? LotNumber
		{
			get { return Filter.LotNumber; }
			set
			{
				if (Filter.LotNumber != value)
				{
					Filter.LotNumber = value;
					RaisePropertyChanged(() => LotNumber);
				}
			}
		}

        public bool? IsTrackable
        {
            get { return Filter.IsTrackable; }
            set
			{
                if (Filter.IsTrackable != value)
				{
                    Filter.IsTrackable = value;
					RaisePropertyChanged(() => IsTrackable);
				}
			}
		}

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        /// <summary>
        /// The view subscribes to this request to open the selection dialog and return the
        /// Confirmation.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

		#region Members

        /// <summary>
        /// The callback acts only on a confirmed dialog, so cancelling leaves the current filter
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            // Content is cast back to the list type it was raised with, and the
                            // items' IsSelected flags carry the user's choices.
                            HandleMultiSelectResponse((List<SelectedItemViewModel>) confirmation.Content);
                        }
                    });
        }

        /// <summary>
        /// An enum value not listed in the switch falls through and leaves the filter unchanged.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
				case MultiSelectEnum.TransferPoint:
					UpdateTransferPointFilter(response);
					break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset every id list and the status list is nulled; otherwise only lists that
        /// are present but empty become null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                Filter.StatusList = null;
                
                return;
            }

			// Turns an empty selection into null, so the search gets null rather than an empty
			// list for a field left unchecked.
			if ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count == 0))
			{
				Filter.TransferPointIds = null;
			}

			if ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count == 0))
            {
                Filter.SpecialityIds = null;
            }

            if ((Filter.ItemTypeIds != null) && (Filter.ItemTypeIds.Count == 0))
            {
                Filter.ItemTypeIds = null;
            }

            if ((Filter.StatusList != null) && (Filter.StatusList.Count == 0))
            {
                Filter.StatusList = null;
            }
        }

		/// <summary>
		/// Field ids are matched as exact strings, and an unknown id is ignored; each case notifies
		/// its Is…Selected property so bound indicators refresh.
		/// </summary>
		protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
            }
        }

		private void ShowTransferPoint()
        {
			// The lists arrive asynchronously from InitViewData; until then no dialog is opened.
			if (_transferPointList == null)
			{
				return;
			}
			// Must be set before the dialog opens so the reply is routed to
			// UpdateTransferPointFilter.
			_selectedItemEnum = MultiSelectEnum.TransferPoint;

			var content = new List<SelectedItemViewModel>();

			// When inactive entries are shown, every loaded transfer point is offered.
			if (IsShowInactive)
			{
				foreach (var transferPoint in _transferPointList)
				{
					content.Add(new SelectedItemViewModel(transferPoint));
				}
			}
			else
			{
				foreach (var transferPoint in _transferPointList)
				{
                    // Otherwise inactive points are hidden unless already selected. For example,
                    // with A active, B inactive and TransferPointIds = {B}, the dialog lists A and
                    // B, and B stays visible so it can be unchecked.
                    if (transferPoint.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && Filter.TransferPointIds.Contains(transferPoint.Id)))
					{
						content.Add(new SelectedItemViewModel(transferPoint));
					}
				}
			}

			// Pre-checks entries already in the filter; ids in the filter that are not in the
			// content list are not offered again.
			if ((Filter != null) && (Filter.TransferPointIds != null))
			{
				foreach (var item in
					content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

            ShowMultiSelect(content, "Select Transfer Point");
		}

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
			// A null reply keeps the previous selection.
			if (response != null)
			{
				// Replaces the id list with the checked entries; unchecking all of them gives an
				// empty list, which Search later turns into null.
				Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsTransferPointSelected);
			}
		}

		/// <summary>
		/// True only for a non-empty list, so null and an empty list both read as nothing selected.
		/// </summary>
		public bool IsTransferPointSelected
		{
			get { return (Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count > 0); }
		}

    	/// <summary>
    	/// Follows the same steps as ShowTransferPoint for specialities: wait for the list, record
    	/// the enum, filter inactive entries, pre-check current ids, then raise the dialog.
    	/// </summary>
    	private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var headerDTO in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(headerDTO));
                }
            }
            else
            {
                // An inactive speciality is still listed when its id is already in the filter, so
                // an existing selection is never hidden.
                foreach (var headerDTO in
                    _specialityList.Where(x => x.IsActive || ((Filter != null) && (Filter.SpecialityIds != null) && Filter.SpecialityIds.Contains(x.Id))))
                {
                    content.Add(new SelectedItemViewModel(headerDTO));
                }
            }

            if ((Filter != null) && (Filter.SpecialityIds != null))
            {
                foreach (var item in
                    content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count > 0); }
        }

        /// <summary>
        /// Follows the same steps as ShowTransferPoint for item types.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

			var content = new List<SelectedItemViewModel>();

			if (IsShowInactive)
			{
                foreach (var headerDTO in _itemTypeList)
				{
                    content.Add(new SelectedItemViewModel(headerDTO));
				}
			}
			else
			{
                // The inactive-but-selected rule from the other pickers applies here too.
                foreach (var headerDTO in
                    _itemTypeList.Where(x => x.IsActive || ((Filter != null) && (Filter.ItemTypeIds != null) && Filter.ItemTypeIds.Contains(x.Id))))
				{
                    content.Add(new SelectedItemViewModel(headerDTO));
				}
			}

			if ((Filter != null) && (Filter.ItemTypeIds != null))
			{
				foreach (var item in
					content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

            ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return (Filter.ItemTypeIds != null) && (Filter.ItemTypeIds.Count > 0); }
        }

		/// <summary>
		/// Runs the base setup first, since Filter must exist before its times are read.
		/// </summary>
		protected override void InitViewData()
		{
			base.InitViewData();

			// Rebuilds the picker values from Filter's TimeSpans through the setters, which also
			// rewrite Filter.TimeFrom and Filter.TimeTo.
			ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });
			ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // Built only once, so re-running the setup does not add the three operators again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.GreaterThanOrEquals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.LessThanOrEquals);
            }

            // Each callback copies the returned items into a new list owned by this view model.
            _dataService.GetAllCombinedPackItemTypes(list =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

			// Restricted users get only the transfer points linked to the current one; all others
			// get the full list.
			if (AuthorizationService.IsFilterRestrictedToDefaultSite)
			{
				_dataService.GetAllTransferPointsAssociatedToCurrentTransferPoint(list =>
	            {
		            SetTransferPointList(list);
	            }, true);
			}
			else
			{
    	        _dataService.GetAllTransferPoints(list =>
        	    {
		            SetTransferPointList(list);
	            }, true);
			}
		}

        /// <summary>
        /// Requests the workstation before publishing the list, so _transferPointList stays null,
        /// and the picker closed, until both replies have arrived.
        /// </summary>
        private void SetTransferPointList(IList<ForeignKeyItem> list)
        {
            DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(
                new GetTransferWorkstationRequest(), (response) =>
                {
                    // initially select (assign as the filter) the workstation's transfer point
                    Filter.TransferPointId = response.Entity.TransferPointId;
                    // Sorted by Description before the fixed entry is inserted, so that entry
                    // stays first rather than being sorted in.
                    _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    
                    var item = _transferPointList.FirstOrDefault(x => x.Id == response.Entity.TransferPointId);

                    // remove the workstation's transfer point from the list
                    // and add a "RETURNED TO SSD" entry at the top
                    if (item != null)
                    {
                        _transferPointList.Remove(item);
                    }

                    // Inserted on each call after the workstation's own point is removed, so the
                    // dialog never offers the workstation's point.
                    var returnedItem = new ForeignKeyItem(Guid.Empty, "RETURNED TO SSD", true);
                    _transferPointList.Insert(0, returnedItem);
                });
		}

        protected override void Search()
        {
            // Only empty lists are cleared here; the current selections still go to the base
            // search.
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base builds the filter and then calls back. Times are cleared and the start date is
        /// set to the start of today before the caller receives it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackTransferActivityFilterDTO> callback)
        {
            // The times are cleared through the setters so the pickers are notified.
            base.CreateDefaultFilter((filter) =>
                {
                    TimeFrom = null;
                    TimeTo = null;
                    filter.DateFrom = DateTime.Today;
                    callback(filter);                
                });

            // NOTE: default filter always supersedes saved filter
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackTransferActivityReport;
        }

		/// <summary>
		/// Saved settings carry no dates, and the times are stored as ticks.
		/// </summary>
		protected override void AmendFilterSettingsBeforeSave()
		{
            Filter.DateFrom = null;
            Filter.DateTo = null;
            // The tick fields are what UpdateFilterSettingsAfterLoad reads back into TimeSpans.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            
            base.AmendFilterSettingsBeforeSave();
		}

		/// <summary>
		/// The time backing fields briefly hold the current dates across the load, because the
		/// loaded settings have their dates nulled.
		/// </summary>
		protected override void CheckFilterSettingsBeforeLoad()
		{
			// Written to the fields directly, not through TimeFrom, so Filter.TimeFrom is not
			// overwritten from a date.
			_timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            
            base.CheckFilterSettingsBeforeLoad();
		}

		/// <summary>
		/// Reverses the save steps: dates come back from the stash, then the times are rebuilt from
		/// ticks.
		/// </summary>
		protected override void UpdateFilterSettingsAfterLoad()
		{
            // The setters read the dates stashed in _timeFrom and _timeTo before those fields
            // receive their time values below.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            // The TimeSpans must be rebuilt before the next step, which converts them into picker
            // values.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

			// Setting the picker times here also writes their TimeSpans back to Filter through the
			// setters.
			TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

			base.UpdateFilterSettingsAfterLoad();
		}

        #endregion
    }
}
