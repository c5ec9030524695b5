/*
 * Code-behind exported to MEF as "IAPView" with a NonShared creation policy, so each import or
 * resolve gets a new view instance.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPView.xaml
    /// </summary>
    [Export("IAPView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class IAPView
    {
        public IAPView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each new view instance is given its own imported view model as its DataContext.
        /// </summary>
        [Import]
        public IIAPViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
