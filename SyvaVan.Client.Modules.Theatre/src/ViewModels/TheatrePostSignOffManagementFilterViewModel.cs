/*
 * Edits the filter for post sign off record searches over the same PatientRecordFilterDTO, adding
 * sign-off date bounds to the creation date, code and patient reference fields; each property
 * writes straight through to the inherited Filter and notifies only on a real change. The
 * workstation's theatres are reloaded on every navigation into the view and exposed, sorted by
 * name, as a bindable collection. The default filter always has SignedOffOnly set, and changes are
 * published on PostSignOffManagementFilterEvent, the same event the post sign off results view
 * model listens on.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Client.Modules.Theatre.Services;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(ITheatrePostSignOffManagementFilterViewModel))]
    public class TheatrePostSignOffManagementFilterViewModel : EditFilterSearchViewModel<PatientRecordFilterDTO>, ITheatrePostSignOffManagementFilterViewModel
    {
        private ITheatreDataService _theatreDataService;
        /// <summary>
        /// Sorted theatres for the view to bind to; null until the first load after navigation
        /// completes.
        /// </summary>
        private ObservableCollection<TheatreHeaderDTO> _theatreList;

        [ImportingConstructor]
        public TheatrePostSignOffManagementFilterViewModel(ITheatreDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;
        }

        public string Title
        {
            get { return "Theatre Post Sign Off Management Filter"; }
        }

        public Guid? TheatreId
        {
            get { return Filter.TheatreId; }
            set
            {
                if (Filter.TheatreId != value)
                {
                    Filter.TheatreId = value;
                    RaisePropertyChanged(() => TheatreId);
                }
            }
        }

        public DateTime? CreationDateFrom
        {
            get { return Filter.CreationDateFrom; }
            set
            {
                if (Filter.CreationDateFrom != value)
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
                if (Filter.SignOffDateFrom != value)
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
                if (Filter.SignOffDateTo != value)
                {
                    Filter.SignOffDateTo = value;
                    RaisePropertyChanged(() => SignOffDateTo);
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
        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }



        /// <summary>
        /// Set from the asynchronous load in OnNavigatedToView; the setter notifies the view only
        /// when a different collection is assigned.
        /// </summary>
        public ObservableCollection<TheatreHeaderDTO> TheatreList
        {
            get { return _theatreList; }
            set
            {
                if (_theatreList != value)
                {
                    _theatreList = value;
                    RaisePropertyChanged(() => TheatreList);
                }
            }
        }
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// The load is only started here, before the base navigation handling, and its result
        /// arrives later through the TheatreList setter.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _theatreDataService.GetTheatreListForWorkstation(list =>
            {
                TheatreList = new ObservableCollection<TheatreHeaderDTO>(list.OrderBy(x => x.Name));
            });
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Uses the post sign off event rather than the base class event, so changes made here
        /// reach the results view model that reads the same event.
        /// </summary>
        public override CompositePresentationEvent<PatientRecordFilterDTO> FilterChangedEvent
        {
            get { return EventAggregator.GetEvent<PostSignOffManagementFilterEvent>(); }
        }

        /// <summary>
        /// Wraps the caller's callback so SignedOffOnly is set on the default filter before the
        /// caller sees it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PatientRecordFilterDTO> callback)
        {
            // After this call returns, the current Filter is cloned into OriginalFilter; the clone
            // carries the SignedOffOnly default only if the base has already run the callback and
            // set Filter by then.
            base.CreateDefaultFilter(filter =>
            {
                filter.SignedOffOnly = true;
                callback(filter);
            });

            // save the original default filter
            OriginalFilter = (PatientRecordFilterDTO)Filter.Clone();
        }

        protected override void Search()
        {
            base.Search();
        }
    }
}
