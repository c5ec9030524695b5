/*
 * Code-behind exported as "ScheduleView" with a NonShared creation policy, so MEF builds a new
 * view for each request. The imported view model is assigned as its DataContext through a property
 * that can only be set.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transport.ViewModels;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for ScheduleView.xaml
    /// </summary>
    [Export("ScheduleView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ScheduleView
    {
        public ScheduleView()
        {
            InitializeComponent();
        }

        [Import]
        public IScheduleViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
