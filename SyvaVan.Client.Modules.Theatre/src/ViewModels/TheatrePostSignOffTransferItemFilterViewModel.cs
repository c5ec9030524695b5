/*
 * Edits the search filter for signed-off patient records used in transferring an item. Each
 * property writes straight into the inherited Filter and raises a change notice only when the
 * value really differs. On navigation it asks the data service for the workstation's theatres and
 * stores them sorted by name for selection. The default filter forces SignedOffOnly, and changes
 * are published through PostSignOffTransferItemFilterEvent, the same event the results view
 * listens on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;

using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;

using SyvaVan.Client.Modules.Theatre.Services;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Exported through its interface; unlike the results view it sets no region lifetime or
    /// creation policy.
    /// </summary>
    [Export(typeof(ITheatrePostSignOffTransferItemFilterViewModel))]
    public class TheatrePostSignOffTransferItemFilterViewModel : EditFilterSearchViewModel<PatientRecordFilterDTO>, ITheatrePostSignOffTransferItemFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Set once by the constructor and used only to fetch the theatre list.
        /// </summary>
        private ITheatreDataService _theatreDataService;

        /// <summary>
        /// Choices for TheatreId, filled asynchronously by OnNavigatedToView.
        /// </summary>
        private ObservableCollection<TheatreHeaderDTO> _theatreList;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public TheatrePostSignOffTransferItemFilterViewModel(ITheatreDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;
        }

        #endregion

        #region Properties

        public string Title { get { return "Theatre Post Sign Off Transfer Item Filter"; } }

        /// <summary>
        /// Stored on the filter itself, so the value goes wherever Filter is published.
        /// </summary>
        public Guid? TheatreId
        {
            get { return Filter.TheatreId; }
            set
            {
                if(Filter.TheatreId != value)
                {
                    Filter.TheatreId = value;
                    RaisePropertyChanged(() => TheatreId);
                }
            }
        }

        /// <summary>
        /// The From and To date pairs are independent; nothing here checks that From is not after
        /// To.
        /// </summary>
        public DateTime? CreationDateFrom
        {
            get { return Filter.CreationDateFrom; }
            set
            {
                if(Filter.CreationDateFrom != value)
                {
                    Filter.CreationDateFrom = value;
                    RaisePropertyChanged(() => CreationDateFrom);
                }
            }
        }

        public DateTime? CreationDateTo
        {
            get { return Filter.CreationDateTo; }
            set
            {
                if (Filter.CreationDateTo != value)
                {
                    Filter.CreationDateTo = value;
                    RaisePropertyChanged(() => CreationDateTo);
                }
            }
        }

        public DateTime? SignOffDateFrom
        {
            get { return Filter.SignOffDateFrom; }
            set
            {
                if(Filter.SignOffDateFrom != value)
                {
                    Filter.SignOffDateFrom = value;
                    RaisePropertyChanged(() => SignOffDateFrom);
                }
            }
        }

        public DateTime? SignOffDateTo
        {
            get { return Filter.SignOffDateTo; }
            set
            {
                if(Filter.SignOffDateTo != value)
                {
                    Filter.SignOffDateTo = value;
                    RaisePropertyChanged(() => SignOffDateTo);
                }
            }
        }

        /// <summary>
        /// Free-text criteria; an empty string and null count as different values in the change
        /// check.
        /// </summary>
        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if(Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if(Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place, so one notification refreshes the bound
        /// list.
        /// </summary>
        public ObservableCollection<TheatreHeaderDTO> TheatreList
        {
            get { return _theatreList; }
            set
            {
                if(_theatreList != value)
                {
                    _theatreList = value;
                    RaisePropertyChanged(() => TheatreList);
                }
            }
        }

        #endregion

        #region Commands

        #endregion

        #region Command Implementation

        #endregion

        #region Inherited View Methods/Events

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// The theatre request is issued before base navigation and answers asynchronously, so
        /// TheatreList may still be null when the base method and callback run. The results are
        /// ordered by Name, so "B", "A" becomes A, B.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _theatreDataService.GetTheatreListForWorkstation(list =>
            {
                TheatreList = new ObservableCollection<TheatreHeaderDTO>(list.OrderBy(x => x.Name));
            });

            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Shares its event type with the results view's FilterChangedEvent, which is what links
        /// this popup to that search.
        /// </summary>
        public override CompositePresentationEvent<PatientRecordFilterDTO> FilterChangedEvent { get { return EventAggregator.GetEvent<PostSignOffTransferItemFilterEvent>(); } }

        /// <summary>
        /// SignedOffOnly is set inside the base callback before it is passed on. OriginalFilter is
        /// cloned from whatever Filter holds when the base call returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PatientRecordFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.SignedOffOnly = true;
                callback(filter);
            });

            OriginalFilter = (PatientRecordFilterDTO)Filter.Clone();
        }


        protected override void Search()
        {
            base.Search();
        }

        #endregion
    }
}
