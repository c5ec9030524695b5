/*
 * Holds the search filter for manual appointments and exposes two of its fields, IncludeInactive
 * and AppointmentRef, as bindable properties. Each setter writes through to the shared Filter
 * object and raises change notification only when the value differs. The default filter comes
 * unchanged from the base class.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    [Export(typeof (IManualAppointmentFilterViewModel))]
    public class ManualAppointmentFilterViewModel : EditFilterSearchViewModel<ManualAppointmentFilterDTO>, IManualAppointmentFilterViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public ManualAppointmentFilterViewModel()
        {

        }

        #endregion

        #region Properties

        public string Title { get { return "Manual Appointment Filter"; } }

        /// <summary>
        /// Reads and writes Filter directly, so a filter must exist before this is bound.
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(()=>IncludeInactive);
                }
            }
        }

        public string AppointmentRef
        {
            get { return Filter.AppointmentRef; }
            set
            {
                // Compared by value, so assigning the same text again raises no notification.
                if (Filter.AppointmentRef != value)
                {
                    Filter.AppointmentRef = value;
                    RaisePropertyChanged(()=>AppointmentRef);
                }
            }
        }

        #endregion

        #region FilterViewModel<ManualAppointmentFilter>

        protected override void CreateDefaultFilter(Action<ManualAppointmentFilterDTO> callback)
        {
            // Wraps the base callback without changing the filter, so the default is exactly what
            // the base produces.
            base.CreateDefaultFilter(filter =>
            {

                callback(filter);
            });
        }

        #endregion
    }
}
