/*
 * Loads the printing group of site settings into an edit screen, saves it back, and builds sorted
 * lists of report styles for each kind of printout. On navigation the settings for an id are
 * requested, and the returned DTO is wrapped in the nested SettingsViewModel before
 * SetDefaultPrints runs. Save copies the edited values back into the model through UpdateBaseModel
 * and UpdateDefaultPrints, then calls base.Save. DispatchSaveRequest sends the save only when at
 * least one setting reports IsChanged, and otherwise shows a notification. The list update methods
 * replace their backing collections and raise change notifications for the bound style properties;
 * the first five also append to _allReports and filter on _isLongDescription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        #region Methods

        /// <summary>
        /// Requests only the SettingGroupEnum.Printing group for the given id. The callback is
        /// invoked inside the response handler, so the caller hears back only after Model, Setting
        /// and the default prints are in place; if no response arrives, the callback is never
        /// called.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set at once, before the asynchronous request completes.
            Title = "Print Settings";

            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest() { EntityId = id, GroupType = SettingGroupEnum.Printing }, response =>
            {
                // The order is needed: Setting wraps the Model assigned just above, and
                // SetDefaultPrints runs only after both exist.
                Model = response.Entity;
                Setting = new SettingsViewModel(this.Model);
                SetDefaultPrints();
                callback();
            });
        }

        /// <summary>
        /// Supplies the permission value that goes with saving from this view model.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PrintSettingsEdit;
        }

        public override void Save()
        {
            // While Setting is null, for example before the load response has arrived, Save does
            // nothing: nothing is copied and base.Save is not reached.
            if (Setting == null) return;
            // Edited values are pushed into the model before the default prints are updated and
            // before base.Save, so the save works on the current screen values.
            Setting.UpdateBaseModel();

            UpdateDefaultPrints();

            base.Save();
        }

        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // Change detection rests on each entry's IsChanged flag in Setting.Model.Settings.
            // When every flag is false, no request is sent and onSaved is never called, so the
            // only feedback is the notification below.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest { Entity = Model }, response =>
                {
                    // This runs before onSaved, so whatever onSaved triggers already sees the
                    // SiteSettingsClient key invalidated.
                    DataService.Invalidate("SiteSettingsClient");
                    onSaved(response.Entity);
                });
            }
            else
            {
                // This branch is reached when Settings is empty as well as when nothing was
                // edited, since Any returns false for an empty sequence.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }
        }
        /// <summary>
        /// The full, unfiltered list is appended to _allReports. The bound collection then holds
        /// every entry when _isLongDescription is true, and otherwise only the entries whose
        /// IsLongDescription is false, sorted by FullDescription. Example: for A (long) and B
        /// (short) with the flag false, the collection holds only B while _allReports gains both.
        /// </summary>
        private void UpdateCheckListList(IList<ReportHeaderDTO> list)
        {
            _allReports.AddRange(list);
            if (_isLongDescription)
                _checkList = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            else
                _checkList = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));

            // The collection is replaced rather than modified, so this notification is what makes
            // bindings on CheckListStyles read the new instance.
            RaisePropertyChanged(() => CheckListStyles);
        }

        /// <summary>
        /// Same append, filter and ordering as UpdateCheckListList, feeding TrayFlyerSheetStyles.
        /// </summary>
        private void UpdateTrayFlyerSheetList(IList<ReportHeaderDTO> list)
        {
            _allReports.AddRange(list);
            if (_isLongDescription)
                _trayFlyerSheetList = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            else
                _trayFlyerSheetList = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));

            RaisePropertyChanged(() => TrayFlyerSheetStyles);
        }

        /// <summary>
        /// Same pattern as UpdateCheckListList, feeding MainLabelStyles.
        /// </summary>
        private void UpdateMainLabelList(IList<ReportHeaderDTO> list)
        {
            _allReports.AddRange(list);
            if (_isLongDescription)
                _mainLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            else
                _mainLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));


            RaisePropertyChanged(() => MainLabelStyles);
        }
        /// <summary>
        /// Same pattern as UpdateCheckListList, feeding SecondaryLabelStyles.
        /// </summary>
        private void UpdateSecondaryLabelList(IList<ReportHeaderDTO> list)
        {
            _allReports.AddRange(list);
            if (_isLongDescription)
                _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            else
                _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => SecondaryLabelStyles);
        }
        /// <summary>
        /// Same pattern as UpdateCheckListList, feeding TagLabelStyles.
        /// </summary>
        private void UpdateTagLabelList(IList<ReportHeaderDTO> list)
        {
            _allReports.AddRange(list);
            if (_isLongDescription)
                _tagLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            else
                _tagLabel = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));

            RaisePropertyChanged(() => TagLabelStyles);
        }
        /// <summary>
        /// Unlike the five methods above, this one neither applies the _isLongDescription filter
        /// nor adds to _allReports; the whole list is only sorted by FullDescription.
        /// </summary>
        private void UpdateHeavyLabelList(IList<ReportHeaderDTO> list)
        {
            _heavyLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => HeavyLabelStyles);
        }

        /// <summary>
        /// Like UpdateHeavyLabelList: no filter and no _allReports entry, only sorting by
        /// FullDescription.
        /// </summary>
        private void UpdatePriorityLabelList(IList<ReportHeaderDTO> list)
        {
            _priorityLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => PriorityLabelStyles);
       }

        /// <summary>
        /// Like UpdateHeavyLabelList, producing the collection behind MissingLabelStyles.
        /// </summary>
        private void UpdateMissingLabelList(IList<ReportHeaderDTO> list)
        {
            _missingLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => MissingLabelStyles);
        }

        /// <summary>
        /// Like UpdateHeavyLabelList, producing the collection behind FreeFormatLabelStyles.
        /// </summary>
        private void UpdateFreeFormatLabelList(IList<ReportHeaderDTO> list)
        {
            _freeFormatLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => FreeFormatLabelStyles);
        }

        /// <summary>
        /// Like UpdateHeavyLabelList, producing the collection behind ItemActionLabelStyles.
        /// </summary>
        private void UpdateItemActionLabelList(IList<ReportHeaderDTO> list)
        {
            _itemActionLabel = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            RaisePropertyChanged(() => ItemActionLabelStyles);
        }

        /// <summary>
        /// Repeats the setup done in the navigation response handler, in the same order, but has no
        /// callback to invoke.
        /// </summary>
        private void OnGetSettingSuccess(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(this.Model);
            SetDefaultPrints();
        }
        #endregion

        #region Embedded Classes
        public sealed partial class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO this nested view model was built from, passed in through its constructor.
            /// </summary>
            private SiteSettingsUpdateDTO _model;
            /// <summary>
            /// The chosen default style for each kind of printout, held as a string.
            /// </summary>
            private string _defaultChecklist;
            private string _defaultTrayFlyerSheet;
            private string _defaultMainLabel;
            private string _defaultSecondaryLabel;
            private string _defaultTagLabel;
            private string _defaultHeavyLabel;
            private string _defaultPriorityLabel;
            private string _defaultMissingLabel;
            private string _defaultFreeFormatLabel;
            private string _defaultItemActionLabel;

            /// <summary>
            /// The next group of boolean and string fields holds individual print options.
            /// </summary>
            private bool _noSecondUseTraySet;
            private bool _noSecondUseSoftPack;
            private bool _noSecondUseInstrumentPack;
            private bool _noSecondUseWardPack;
            private bool _noSecondUseSingle;
            private bool _showSterileMethod;
            private bool _showSterileLabel;
            private bool _showManufactureDate;
            private bool _showExpiryDate;
            private bool _showRating;
            private string _stockCodeDisplay;
            private bool _showContentSummary;
            private bool _useGIAICode;
            private bool _checklistShowInstrumentsAdded;
            private bool _checklistShowSharpsRemovedSection;
            private bool _checklistRepeatContentHeaderOnEachPage;
            private bool _showPost97RatingMessage;
            private string _post97RatingMessageText;
            private string _labelTransferPointLevelDisplay;
            private bool _printWideBarcodeLabel;
            private bool _checklistFooterBarcodeCodeOnly;
            private bool _checklistShowPendingItemActionRecords;
            private bool _checklistAutoHidePendingItemActionBoxWhenZero;
            private bool _checklistPrintingDuplex;

            /// <summary>
            /// The default number of prints for each label kind and for the checklist, held as
            /// whole numbers.
            /// </summary>
            private int _checklistDefaultPrints;
            private int _mainLabelDefaultPrints;
            private int _secondaryLabelDefaultPrints;
            private int _heavyLabelDefaultPrints;
            private int _priorityLabelDefaultPrints;
            private int _missingItemLabelDefaultPrints;
            private int _freeFormatLabelDefaultPrints;

            /// <summary>
            /// The label header and footer each pair a display flag with two text lines; the user
            /// text below follows the same pattern.
            /// </summary>
            private bool _displayLabelHeader;
            private string _labelHeader1;
            private string _labelHeader2;
            private bool _displayLabelFooter;
            private string _labelFooter1;
            private string _labelFooter2;

            private bool _displayUserText;
            private string _userText1;
            private string _userText2;

            /// <summary>
            /// Captions for the two checklist columns.
            /// </summary>
            private string _checklistLeftColumnLabel;
            private string _checklistRightColumnLabel;

            private bool _printUsePackerRef;

            /// <summary>
            /// Checklist signature slots are named by two digits, running 11 to 13, 21 to 23, 31 to
            /// 33 and 41 to 43, which makes twelve slots. Each slot has a title, a date-required
            /// flag and an autocomplete flag.
            /// </summary>
            private string _checklistSignature11Title;
            private bool _checklistSignature11DateRequired;
            private bool _checklistSignature11Autocomplete;

            private string _checklistSignature12Title;
            private bool _checklistSignature12DateRequired;
            private bool _checklistSignature12Autocomplete;

            private string _checklistSignature13Title;
            private bool _checklistSignature13DateRequired;
            private bool _checklistSignature13Autocomplete;

            private string _checklistSignature21Title;
            private bool _checklistSignature21DateRequired;
            private bool _checklistSignature21Autocomplete;

            private string _checklistSignature22Title;
            private bool _checklistSignature22DateRequired;
            private bool _checklistSignature22Autocomplete;

            private string _checklistSignature23Title;
            private bool _checklistSignature23DateRequired;
            private bool _checklistSignature23Autocomplete;

            private string _checklistSignature31Title;
            private bool _checklistSignature31DateRequired;
            private bool _checklistSignature31Autocomplete;

            private string _checklistSignature32Title;
            private bool _checklistSignature32DateRequired;
            private bool _checklistSignature32Autocomplete;

            private string _checklistSignature33Title;
            private bool _checklistSignature33DateRequired;
            private bool _checklistSignature33Autocomplete;

            private string _checklistSignature41Title;
            private bool _checklistSignature41DateRequired;
            private bool _checklistSignature41Autocomplete;

            private string _checklistSignature42Title;
            private bool _checklistSignature42DateRequired;
            private bool _checklistSignature42Autocomplete;

            private string _checklistSignature43Title;
            private bool _checklistSignature43DateRequired;
            private bool _checklistSignature43Autocomplete;

            private bool _missingItemLabelShowAll;
            /// <summary>
            /// The trigger weight is held as a double, unlike the integer print counts.
            /// </summary>
            private double _heavyLabelTriggerWeight;

            private bool _todayReportOver24HourPeriod;
            /// <summary>
            /// The linear and 2D barcode options are kept as two separate flags.
            /// </summary>
            private bool _isLinearBarcode;
            private bool _is2DBarcode;
            private string _formName;
            private string _revision;
            private string _conformComment;
            private bool _deconCertDetailsOffsite;
            private bool _deconCertShowOperatorName;

            private bool _trayTagGS1StyleGIAIBarcode;
        }
        #endregion
    }
}
