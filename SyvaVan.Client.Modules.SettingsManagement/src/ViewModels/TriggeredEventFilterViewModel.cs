/*
 * Holds the search filter for triggered events. Its properties read and write straight through to
 * a TriggeredEventFilterDTO in Filter, and each setter raises change notification only when the
 * value actually differs. The filter covers whether inactive records are included, the event type
 * and the page size. InitViewData also loads every triggered event type, sorted by Description,
 * into EventTypeList for the event-type picker.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof (ITriggeredEventFilterViewModel))]
    public class TriggeredEventFilterViewModel : EditFilterSearchViewModel<TriggeredEventFilterDTO>,
        ITriggeredEventFilterViewModel
    {
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<TriggeredEventTypeDTO> _eventTypeList;

        [ImportingConstructor]
        public TriggeredEventFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        public string Title => "Triggered Events Filter";

        public bool IncludeInactive
        {
            get => Filter.IncludeInactive;
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        /// <summary>
        /// This property is nullable, so the filter can be left without an event type.
        /// </summary>
        public Guid? EventTypeId
        {
            get => Filter.EventTypeId;
            set
            {
                if (Filter.EventTypeId != value)
                {
                    Filter.EventTypeId = value;
                    RaisePropertyChanged(() => EventTypeId);
                }
            }
        }

        /// <summary>
        /// The value is stored as Filter.PageSize, so setting this property changes the page size
        /// on the filter DTO directly.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get => Filter.PageSize;
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        public ObservableCollection<TriggeredEventTypeDTO> EventTypeList
        {
            get => _eventTypeList;
            set
            {
                if (_eventTypeList != value)
                {
                    _eventTypeList = value;
                    RaisePropertyChanged(() => EventTypeList);
                }
            }
        }


        protected override void InitViewData()
        {
            base.InitViewData();

            // The callback replaces EventTypeList with a new sorted collection. Unlike the assign
            // screen, no booking-licence filtering is applied here, so BookingEvent types are
            // listed whatever the licence.
            _dataService.GetAllTriggeredEventTypes(
                list => { EventTypeList = new ObservableCollection<TriggeredEventTypeDTO>(list.OrderBy(x => x.Description)); }, false);
        }
    }
}
