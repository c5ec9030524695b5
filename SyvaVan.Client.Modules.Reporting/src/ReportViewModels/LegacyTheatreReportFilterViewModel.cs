/*
 * Backs the filter dialog of the legacy theatre report. Each bindable property reads and writes
 * the shared Filter object inherited from the base class, and raises a change notification only
 * when the value actually changes. InitViewData fills three match-mode option lists and starts two
 * asynchronous lookups: item types, and data set connections. The data set callback preselects the
 * first connection, and going through the DataSetConnection setter also fills in the connection's
 * display name. The SignOff and Cancelled setters stop both flags from being true at once. Before
 * a filter is saved, its date range is cleared.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Logging;
using SyvaVan.Client.Infrastructure.Services;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.ObjectModel;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses.Report;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Validation;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so callers resolve it by
    /// ILegacyTheatreReportFilterViewModel rather than by this concrete type.
    /// </summary>
    [Export(typeof(ILegacyTheatreReportFilterViewModel))]
    public sealed class LegacyTheatreReportFilterViewModel : ReportFilterSearchViewModel<ReportLegacyTheatreFilterDTO>, ILegacyTheatreReportFilterViewModel
    {
        /// <summary>
        /// Lookups service, used only by InitViewData to fetch item types and data set connections.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Match-mode options for Code. InitViewData fills it once with StartsWith, TheWordContains
        /// and Contains, the same three options as the Description and TheatreName lists.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _codeFilterList;

        private ObservableCollection<ReportFilterTypeEnum> _theatreNameFilterList;

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        private ObservableCollection<LookupHeaderDTO> _itemTypeList;

        /// <summary>
        /// Null until the GetAllDataSetConnections callback runs. The DataSetConnection setter and
        /// CreateDefaultFilter both read it, so both see no entries before then.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _dataSetConnectionList;

        [ImportingConstructor]
        public LegacyTheatreReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        #region Interface implementations
        #region Custom properties

        public string Title => "Legacy Theatre Report Filter";

        /// <summary>
        /// Every scalar property below follows this pattern: it stores its value straight in Filter
        /// and notifies only when the value differs, so a binding that writes back an equal value
        /// raises no extra event. DateFrom and DateTo are reset to null by
        /// AmendFilterSettingsBeforeSave.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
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
            get
            {
                return Filter.DateTo;
            }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        public string Description
        {
            get
            {
                return Filter.Description;
            }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Selects how Description is matched; the UI offers the choices in DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return Filter.DescriptionFilterType;
            }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string OperatorName
        {
            get
            {
                return Filter.OperatorName;
            }
            set
            {
                if (Filter.OperatorName != value)
                {
                    Filter.OperatorName = value;
                    RaisePropertyChanged(() => OperatorName);
                }
            }
        }

        public string Code
        {
            get
            {
                return Filter.Code;
            }
            set
            {
                if (Filter.Code != value)
                {
                    Filter.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public ReportFilterTypeEnum CodeFilterType
        {
            get
            {
                return Filter.CodeFilterType;
            }
            set
            {
                if (Filter.CodeFilterType != value)
                {
                    Filter.CodeFilterType = value;
                    RaisePropertyChanged(() => CodeFilterType);
                }
            }
        }

        public string TheatreName
        {
            get
            {
                return Filter.TheatreName;
            }
            set
            {
                if (Filter.TheatreName != value)
                {
                    Filter.TheatreName = value;
                    RaisePropertyChanged(() => TheatreName);
                }
            }
        }

        public ReportFilterTypeEnum TheatreNameFilterType
        {
            get
            {
                return Filter.TheatreNameFilterType;
            }
            set
            {
                if (Filter.TheatreNameFilterType != value)
                {
                    Filter.TheatreNameFilterType = value;
                    RaisePropertyChanged(() => TheatreNameFilterType);
                }
            }
        }

        public int? LotNumber
        {
            get
            {
                return Filter.LotNumber;
            }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        /// <summary>
        /// Holds the id of an entry in ItemTypeList.
        /// </summary>
        public Guid? ItemTypeId
        {
            get
            {
                return Filter.ItemTypeId;
            }
            set
            {
                if (Filter.ItemTypeId != value)
                {
                    Filter.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                }
            }
        }

        /// <summary>
        /// Besides the id, the setter keeps Filter.DataSetConnectionName in step, but only inside
        /// the change check. If the same id is assigned again, the name is not recomputed.
        /// </summary>
        public Guid? DataSetConnection
        {
            get
            {
                return Filter.DataSetConnection;
            }
            set
            {
                if (Filter.DataSetConnection != value)
                {
                    Filter.DataSetConnection = value;
                    RaisePropertyChanged(() => DataSetConnection);
                    // Keeps the display name in step with the selected id so the report title can
                    // use it. Setting an id before DataSetConnectionList arrives, or setting one not
                    // in it, leaves the name empty.
                    Filter.DataSetConnectionName = _dataSetConnectionList?.Where(x => x.Id == value).FirstOrDefault()?.Description;
                }
            }
        }

        public string ReferenceNumber
        {
            get
            {
                return Filter.ReferenceNumber;
            }
            set
            {
                if (Filter.ReferenceNumber != value)
                {
                    Filter.ReferenceNumber = value;
                    RaisePropertyChanged(() => ReferenceNumber);
                }
            }
        }

        public string PatientId
        {
            get
            {
                return Filter.PatientId;
            }
            set
            {
                if (Filter.PatientId != value)
                {
                    Filter.PatientId = value;
                    RaisePropertyChanged(() => PatientId);
                }
            }
        }

        public string Supplier
        {
            get
            {
                return Filter.Supplier;
            }
            set
            {
                if (Filter.Supplier != value)
                {
                    Filter.Supplier = value;
                    RaisePropertyChanged(() => Supplier);
                }
            }
        }

        /// <summary>
        /// SignOff and Cancelled exclude each other. For example, with Cancelled true, setting
        /// SignOff to true stores it, notifies, and then sets Cancelled to false. The Cancelled
        /// setter then sees false and leaves SignOff alone, so the two setters do not call each
        /// other in a loop. Setting SignOff to false or null never touches Cancelled.
        /// </summary>
        public bool? SignOff
        {
            get
            {
                return Filter.SignOff;
            }
            set
            {
                if (Filter.SignOff != value)
                {
                    Filter.SignOff = value;
                    RaisePropertyChanged(() => SignOff);
                    // This reads the value back through the property, which is the value just
                    // stored in Filter.
                    if (SignOff == true)
                    {
                        if (Cancelled != null && Cancelled == true)
                        {
                            Cancelled = false;
                        }
                    }
                }
            }
        }

        public bool? Cancelled
        {
            get
            {
                return Filter.Cancelled;
            }
            set
            {
                if (Filter.Cancelled != value)
                {
                    Filter.Cancelled = value;
                    RaisePropertyChanged(() => Cancelled);
                    // This mirrors the SignOff rule: turning Cancelled on turns a true SignOff
                    // off, and the recursive SignOff setter stops because it receives false.
                    if (Cancelled == true)
                    {
                        if (SignOff != null && SignOff == true)
                        {
                            SignOff = false;
                        }
                    }
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> CodeFilterList
        {
            get
            {
                return _codeFilterList;
            }
            set
            {
                if (_codeFilterList != value)
                {
                    _codeFilterList = value;
                    RaisePropertyChanged(() => CodeFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> TheatreNameFilterList
        {
            get
            {
                return _theatreNameFilterList;
            }
            set
            {
                if (_theatreNameFilterList != value)
                {
                    _theatreNameFilterList = value;
                    RaisePropertyChanged(() => TheatreNameFilterList);
                }
            }
        }

        /// <summary>
        /// The InitViewData callback replaces this list as a whole, and the setter notifies the
        /// view, so bound controls pick up the loaded item types.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get
            {
                return _itemTypeList;
            }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> DataSetConnectionList
        {
            get
            {
                return _dataSetConnectionList;
            }
            set
            {
                if (_dataSetConnectionList != value)
                {
                    _dataSetConnectionList = value;
                    RaisePropertyChanged(() => DataSetConnectionList);
                }
            }
        }
        #endregion

        /// <summary>
        /// The base initialisation runs first. Each option list is built only when its field is
        /// still null, so calling this again keeps the existing instances. The fields are written
        /// directly, not through their setters.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.TheWordContains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            if (_codeFilterList == null)
            {
                _codeFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _codeFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _codeFilterList.Add(ReportFilterTypeEnum.TheWordContains);
                _codeFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            if (_theatreNameFilterList == null)
            {
                _theatreNameFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _theatreNameFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _theatreNameFilterList.Add(ReportFilterTypeEnum.TheWordContains);
                _theatreNameFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The item type list arrives asynchronously; until this callback runs, ItemTypeList
            // stays null.
            _dataService.GetAllInstrumentPackItemTypes(list =>
            {
                ItemTypeList = new ObservableCollection<LookupHeaderDTO>(list);
            }, false);

            // The data set list is sorted by description and the first entry is preselected, so a
            // filter always starts with a data set. An empty list leaves no data set selected.
            _dataService.GetAllDataSetConnections(list =>
            {
                DataSetConnectionList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // This assigns through the property, not the field, so the setter also resolves
                // DataSetConnectionName. For example, entries "B" with id x and "A" with id y sort
                // to A, B, so y is selected and the name becomes "A". If Filter already held y,
                // the setter skips the name lookup.
                DataSetConnection = _dataSetConnectionList.FirstOrDefault()?.Id;
            }, true);

        }

        /// <summary>
        /// Default filter uses the first data set in the loaded list; if GetAllDataSetConnections
        /// has not completed yet or returned no entries, no data set is set.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportLegacyTheatreFilterDTO> callback)
        {
            // The base class builds the default filter and passes it to this lambda, which sets
            // the data set before handing the filter on to the caller's callback.
            base.CreateDefaultFilter(filter =>
            {
                filter.DataSetConnection = _dataSetConnectionList?.FirstOrDefault()?.Id;
                callback(filter);
            });
            // This runs after the base call returns, whether or not the callback above has been
            // invoked by then.
            base.ResetSavedFilter();
        }

        /// <summary>
        /// Tells the base class which report this filter belongs to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportLegacyTheatre;
        }

        /// <summary>
        /// The dates are cleared on the live Filter before the base save runs, so a saved filter
        /// carries no date range. Because the fields are written directly, no DateFrom or DateTo
        /// change notification is raised.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            base.AmendFilterSettingsBeforeSave();
        }

        # endregion
    }
}
