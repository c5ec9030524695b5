/*
 * Defines a UserControl that MEF exports under the contract name "BookingPackScheduleView"; its
 * DataContext becomes the IBookingPackScheduleViewModel imported through the write-only ViewModel
 * property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("BookingPackScheduleView")]
   public partial class BookingPackScheduleView : UserControl
   {
      public BookingPackScheduleView()
      {
         InitializeComponent();
      }

      [Import]
      public IBookingPackScheduleViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
