/*
 * Item action history report view. MEF exports it by contract name and sets its view model as
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("ItemActionHistoryReportView")]
    public partial class ItemActionHistoryReportView : UserControl
    {
        public ItemActionHistoryReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only MEF sets this during composition, after InitializeComponent has run.
        /// </summary>
        [Import]
        public IItemActionHistoryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
