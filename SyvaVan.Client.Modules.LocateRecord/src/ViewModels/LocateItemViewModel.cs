/*
 * Reads what the opening screen passed: two query values and the locate result carried in the
 * region context. It exposes them to the view through private setters, so each navigation replaces
 * all three.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// Opened as "LocateItemView" by set checking (IAP, wash room, ad hoc) with the
    /// LocatePackResultDTO their GetLocatePackItemRequest returned, and the LocateResultType and
    /// ScannedArea parameters.
    /// </summary>
    [Export(typeof(ILocateItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LocateItemViewModel : NavigationAwareViewModel, ILocateItemViewModel
    {
        private LocatePackResultDTO _result;

        public string Title => "Locate Item";

        public string LocateResultType { get; private set; }

        public string ScannedArea { get; private set; }

        public LocatePackResultDTO Result
        {
            get { return _result; }
            private set
            {
                _result = value;
                // Only Result raises a change notice; LocateResultType and ScannedArea are set
                // without one.
                RaisePropertyChanged(() => Result);
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            LocateResultType = GetValueFromContext("LocateResultType");
            ScannedArea = GetValueFromContext("ScannedArea");
            // All three values are set before base.OnNavigatedToView is called and handed the
            // callback.
            Result = GetDataFromRegionContext<LocatePackResultDTO>();

            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
