/*
 * Loads a site's print-label settings and fills the style pick-lists shown while editing them. On
 * navigation it reads the long-description system setting before handing off to the base
 * navigation, and the report loaders later use that flag to decide whether long-description
 * reports are hidden. InitViewData resets the print-style filter flags, queues one asynchronous
 * load per report kind, and seeds the fixed stock-code and transfer-point option lists. Opening
 * for adding requests the PrintLabels settings group for the default site; the reply becomes the
 * Model, is wrapped in a SettingsViewModel, and then SetDefaultPrints runs. GetSetting and
 * GetNumberSetting read single entries from that loaded Model.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        #region Private methods

        /// <summary>
        /// Returns null when the setting has no number value, otherwise converts it to int with an
        /// explicit cast; like GetSetting, it throws if the setting is absent from the Model.
        /// </summary>
        private int? GetNumberSetting(SettingEnum setting)
        {
            var numberValue = GetSetting(setting).NumberValue;
            return numberValue.HasValue ? (int)numberValue : (int?)null;
        }

        private SettingDTO GetSetting(SettingEnum setting)
        {
            // Single throws unless exactly one setting in the Model carries this reference code,
            // so a missing or duplicated definition in the loaded group fails here instead of
            // returning a default.
            return Model.Settings.Single(x => x.SettingDefinition.ReferenceCode == setting);
        }        

        #endregion

        #region Overrides

        protected override void InitViewData()
        {
            base.InitViewData();

            // The barcode, description and label-size filters each start on their "All" option
            // with every narrower option cleared.
            PrintStyleBarcodeAll = true;
            PrintStyleBarcodeLinear = false;
            PrintStyleBarcodeDM = false;

            PrintStyleDescAll = true;
            PrintStyleDescLong = false;

            PrintStyleLabelSizeAll = true;
            PrintStyleLabelSize378 = false;
            PrintStyleLabelSize379 = false;
            PrintStyleLabelSizeOther = false;

            // A new list on each init, so reports gathered by an earlier init are not kept; only
            // the check-list, tray-flyer, main, secondary and tag loaders add to it.
            _allReports = new List<ReportHeaderDTO>();

            // Each queued action pairs a data-service fetch with a callback that receives the
            // fetched list; the callbacks below are independent and do not depend on one another's
            // results.
            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetCheckLists,
                list =>
                {
                    // The full list goes into _allReports before filtering, so hidden
                    // long-description reports remain available there.
                    _allReports.AddRange(list);

                    // With long descriptions enabled every report is offered; otherwise reports
                    // flagged IsLongDescription are dropped. Both branches sort by
                    // FullDescription, so a list of "B", "A" (long) shows "A", "B" or just "B".
                    if (_isLongDescription)
                    {
                        // CheckListStyles is set through its property, unlike the other lists,
                        // which write their backing fields.
                        CheckListStyles = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        CheckListStyles = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }

                    RaisePropertyChanged(() => CheckListStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetTrayFlyerSheets,
                list =>
                {
                    _allReports.AddRange(list);

                    if (_isLongDescription)
                    {
                        // Writing the backing field raises nothing by itself, so the
                        // RaisePropertyChanged call below is what makes the view refresh
                        // TrayFlyerSheetStyles.
                        _trayFlyerSheetList = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        _trayFlyerSheetList = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }
                    RaisePropertyChanged(() => TrayFlyerSheetStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetMainLabels,
                list =>
                {
                    _allReports.AddRange(list);

                    if (_isLongDescription)
                    {
                        _mainLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        _mainLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }
                    RaisePropertyChanged(() => MainLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetSecondaryLabels,
                list =>
                {
                    _allReports.AddRange(list);

                    if (_isLongDescription)
                    {
                        _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }
                    RaisePropertyChanged(() => SecondaryLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetTrayTags,
                list =>
                {
                    _allReports.AddRange(list);

                    if (_isLongDescription)
                    {
                        _tagLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        _tagLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }
                    RaisePropertyChanged(() => TagLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetHeavyLabels,
                list =>
                {
                    // The heavy, priority, missing, free-format and item-action lists ignore the
                    // long-description setting and are not added to _allReports.
                    _heavyLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    RaisePropertyChanged(() => HeavyLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetPriorityLabels,
                list =>
                {
                    _priorityLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    RaisePropertyChanged(() => PriorityLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetMissingLabels,
                list =>
                {
                    _missingLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    RaisePropertyChanged(() => MissingLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetFreeFormatLabels,
                list =>
                {
                    _freeFormatLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    RaisePropertyChanged(() => FreeFormatLabelStyles);
                });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetItemActionLabels,
                list =>
                {
                    _itemActionLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    RaisePropertyChanged(() => ItemActionLabelStyles);
                });

            // Seeded only when empty, so running init again does not add the three stock-code
            // options a second time.
            if (_stockCodeDisplay.Count == 0)
            {
                _stockCodeDisplay.Add(new StockDisplayViewModel("Code", StockCodeDisplayEnum.Code));
                _stockCodeDisplay.Add(new StockDisplayViewModel("User Code", StockCodeDisplayEnum.UserCode));
                _stockCodeDisplay.Add(new StockDisplayViewModel("Serial Number", StockCodeDisplayEnum.SerialNumber));
            }

            // Built only once; each option stores the enum member's name as its value and starts
            // with true.
            if (_transferPointLevelDisplaylList == null)
            {
                _transferPointLevelDisplaylList = new ObservableCollection<SelectedItemViewModel>();
                _transferPointLevelDisplaylList.Add(new SelectedItemViewModel("Cost Centre", TransferPointLevelEnum.CostCentreLevel.ToString(), true));
                _transferPointLevelDisplaylList.Add(new SelectedItemViewModel("Level 1", TransferPointLevelEnum.TransferLevel1.ToString(), true));
                _transferPointLevelDisplaylList.Add(new SelectedItemViewModel("Level 2", TransferPointLevelEnum.TransferLevel2.ToString(), true));
            }            
        }     
        
        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            // Read before the base navigation so the loader callbacks queued in InitViewData see
            // the current setting for this visit.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.ReportsLongDescriptionsInForms);

            base.OnNavigatedToView(navigationContext, callback);
        }        

        protected override void OnNavigateToViewForAdding()
        {            
            base.OnNavigateToViewForAdding();          

            Title = "Print Settings";
            // Asks for the PrintLabels settings group of the user's default site location; the
            // callback runs when the response arrives.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest { EntityId = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.PrintLabels },
                response =>
                {
                    // The Model is replaced first because SettingsViewModel and SetDefaultPrints
                    // both work from the newly loaded settings.
                    Model = response.Entity;
                    Setting = new SettingsViewModel(Model);

                    SetDefaultPrints();
                });
        }

        protected override void CreateDefaultModel()
        {
            // An empty DTO that stands as the Model until the settings request returns and
            // replaces it.
            Model = new SiteSettingsUpdateDTO();
        }      
        #endregion
    }
}
