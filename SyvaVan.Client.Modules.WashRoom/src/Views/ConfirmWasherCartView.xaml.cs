/*
 * WPF control that MEF exports as "ConfirmWasherCartView"; its behaviour lives in the XAML and the
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("ConfirmWasherCartView")]
    public partial class ConfirmWasherCartView : UserControl
    {
        public ConfirmWasherCartView()
        {
            this.InitializeComponent();


        }

        /// <summary>
        /// Write-only: the setter only stores the value as DataContext, so the XAML bindings
        /// re-evaluate against it.
        /// </summary>
        [Import]
        public IConfirmWasherCartViewModel ViewModel
        { set { DataContext = value; } }
    }
}
