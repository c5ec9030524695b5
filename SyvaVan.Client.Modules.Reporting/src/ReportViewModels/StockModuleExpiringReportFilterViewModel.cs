/*
 * Exposes the expiring-stock report's filter fields to a filter popup by reading and writing
 * straight through to the base class's Filter object, so the popup edits the same object the
 * caller later searches with. Each setter writes to Filter only when the value differs and then
 * raises PropertyChanged for that property. InitViewData fills the fixed list of description match
 * modes once, and CreateDefaultFilter clears the expiry date on whatever default filter the base
 * class builds.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports this under the interface, so importers receive it by that type rather than by
    /// the concrete class.
    /// </summary>
    [Export(typeof(IStockModuleExpiringReportFilterViewModel))]
    public sealed class StockModuleExpiringReportFilterViewModel : ReportFilterSearchViewModel<StockReportExpiringStockFilterDTO>, IStockModuleExpiringReportFilterViewModel
    {
        #region private data members


        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;


        #endregion private data members

        #region constructor

        [ImportingConstructor]
        public StockModuleExpiringReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;





        }


        #endregion constructor

        #region public properties

        public string Title
        {
            get { return "Expiring Stock Filter"; }
        }

        /// <summary>
        /// The bound name is ExpiryDate but the value lives in Filter.ExpiryBy; null means no
        /// expiry cutoff, which is also what CreateDefaultFilter leaves.
        /// </summary>
        public DateTime? ExpiryDate
        {
            get { return Filter.ExpiryBy; }
            set
            {
                // Comparing first means that setting the date already stored raises no
                // PropertyChanged; every property below follows the same pattern.
                if (Filter.ExpiryBy != value)
                {
                    Filter.ExpiryBy = value;
                    RaisePropertyChanged(() => ExpiryDate);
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

        /// <summary>
        /// DescriptionFilterList offers Contains, StartsWith and EndsWith for this value, and it is
        /// stored on Filter beside Description so both reach the search together.
        /// </summary>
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

        public string ProductCode
        {
            get { return Filter.ProductCode; }
            set
            {
                if (Filter.ProductCode != value)
                {
                    Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get { return Filter.GS1Code; }
            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        public bool IncludeAllAreaLocation
        {
            get { return Filter.IncludeAllAreaLocation; }
            set
            {
                if (Filter.IncludeAllAreaLocation != value)
                {
                    Filter.IncludeAllAreaLocation = value;
                    RaisePropertyChanged(() => IncludeAllAreaLocation);
                }
            }
        }

        public bool ShowStockWithoutExpiry
        {
            get { return Filter.ShowStockWithoutExpiry; }
            set
            {
                if (Filter.ShowStockWithoutExpiry != value)
                {
                    Filter.ShowStockWithoutExpiry = value;
                    RaisePropertyChanged(() => ShowStockWithoutExpiry);
                }
            }
        }




        #endregion public properties

        #region public lists
        /// <summary>
        /// Compared by reference, so assigning a new collection with the same items still raises
        /// PropertyChanged, while edits inside the current collection rely on
        /// ObservableCollection's own notifications.
        /// </summary>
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
        #endregion public lists

        #region baseclass methods

        protected override void InitViewData()
        {
            base.InitViewData();

            // The null check stops repeated InitViewData calls from adding the three modes a
            // second time; the field is set directly, so no PropertyChanged is raised for
            // DescriptionFilterList here.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }
        }


        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleExpiringReport;
        }

        protected override void CreateDefaultFilter(Action<StockReportExpiringStockFilterDTO> callback)
        {
            // The base class builds the filter and this lambda runs on it before handing it on, so
            // any expiry the base set is replaced by null before the caller sees the filter.
            base.CreateDefaultFilter(filter =>
            {
                filter.ExpiryBy = null;
                callback(filter);
            });
        }


        #endregion baseclass methods


    }
}
