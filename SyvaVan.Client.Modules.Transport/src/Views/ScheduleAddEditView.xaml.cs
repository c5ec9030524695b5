/*
 * Code-behind exported under the contract name "ScheduleAddEditView", so it can be requested by
 * that string. MEF injects the view model, which becomes the DataContext.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transport.ViewModels;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for ScheduleAddEditView.xaml
    /// </summary>
    [Export("ScheduleAddEditView")]
    public partial class ScheduleAddEditView
    {
        public ScheduleAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IScheduleAddEditViewModel ViewModel
        {
            // The getter casts DataContext back, which fails if something else has replaced it.
            get { return (IScheduleAddEditViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
