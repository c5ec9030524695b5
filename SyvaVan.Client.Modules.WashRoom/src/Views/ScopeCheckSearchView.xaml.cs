/*
 * WPF control exported to MEF as "ScopeCheckSearchView", whose view model is imported into
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("ScopeCheckSearchView")]
    public partial class ScopeCheckSearchView : UserControl
    {
        public ScopeCheckSearchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext back: a null DataContext yields null, and any other type
        /// throws InvalidCastException.
        /// </summary>
        [Import]
        public IScopeCheckSearchViewModel ViewModel { get { return (IScopeCheckSearchViewModel)DataContext; } set { DataContext = value; } }
    }
}
