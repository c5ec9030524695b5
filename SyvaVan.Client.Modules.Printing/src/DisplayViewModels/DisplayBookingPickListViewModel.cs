/*
 * Shows a booking pick list in the report viewer, taking its data only from the navigation
 * region's context. When the "DataInContext" value equals "True", OnNavigatedToView copies the
 * region's list into _pickList and then runs the base navigation. Otherwise it raises a
 * notification and never calls the base. GenerateLocalReport later turns the stored list into
 * report data through the imported ILocalReportDataService. InitViewData sets IsFocused once the
 * base initialisation is done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof (IDisplayBookingPickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayBookingPickListViewModel :
        PrintDisplayViewModel<BookingPickListDTO>,
        IDisplayBookingPickListViewModel
    {
        /// <summary>
        /// The constructor starts this as an empty list, so until navigation replaces it
        /// GenerateLocalReport works on zero items.
        /// </summary>
        private IList<BookingPickListDTO> _pickList;
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayBookingPickListViewModel(IAuthorizationService ass)
            : base(ass)
        {
            _pickList = new List<BookingPickListDTO>();
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Only a real change raises PropertyChanged, so setting true twice in a row raises
                // one notification.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // bool.TrueString is "True" and string == is ordinal and case-sensitive, so "true" or
            // a missing value takes the notification path.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // The context is copied into a new list, so later changes to the caller's list
                // leave this report unchanged. A context that is not an IList<BookingPickListDTO>
                // becomes null, and the List constructor then throws ArgumentNullException.
                _pickList = new List<BookingPickListDTO>(navigationContext.NavigationService.Region.Context as IList<BookingPickListDTO>);
                base.OnNavigatedToView(navigationContext, callback);
                return;
            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Pick List");
        }
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateBookingPickList(_pickList);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return "SSD_BookingPickList"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Booking Pick List"; }
        }
    }
}
