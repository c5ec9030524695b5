/*
 * Builds the five style lists the print settings editor offers (check list, tray flyer sheet, main
 * label, secondary label, tag label) from the full report set, narrowed by the description,
 * barcode and label-size choices. SetPrintStyleLists sorts and filters the shared _allReports,
 * splits the result by report type into new collections, and then calls
 * CheckExistingSettingInList. That method appends each saved default style the filters removed, so
 * the current setting stays selectable. Property-change notifications then tell bindings about the
 * replaced collections.
 */
using System.Linq;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO >
													, IPrintSettingsEditViewModel
													 
    { 
		#region Properties
        /// <summary>
        /// Rebuilds every style collection from scratch on each call, so earlier filter results
        /// never carry over; the previous collection instances are discarded.
        /// </summary>
        private void SetPrintStyleLists()
        {
            // Ordering by FullDescription happens once here, so every derived list stays sorted,
            // except for defaults appended later by CheckExistingSettingInList.
            var allStyles = new List<ReportHeaderDTO>();
            allStyles.AddRange(_allReports.OrderBy(x => x.FullDescription));

            // When _isLongDescription is false, only short-description styles remain and
            // PrintStyleDescLong is ignored; when it is true and PrintStyleDescLong is false,
            // short and long styles are both kept.
            if (!_isLongDescription)
            {
                allStyles = new List<ReportHeaderDTO>(allStyles.Where(x => !x.IsLongDescription));
            }
            else
            {
                if (PrintStyleDescLong)
                {
                    allStyles = new List<ReportHeaderDTO>(allStyles.Where(x => x.IsLongDescription));
                }
            }

            // Linear is checked first, so if both barcode flags are set, only linear styles
            // survive; with neither set, all barcode types remain.
            if (PrintStyleBarcodeLinear)
            {
                allStyles = new List<ReportHeaderDTO>(allStyles.Where(x => (x.BarcodeType == BarcodeTypeEnum.Linear)));
            }
            else if (PrintStyleBarcodeDM)
            {
                allStyles = new List<ReportHeaderDTO>(allStyles.Where(x => (x.BarcodeType == BarcodeTypeEnum.DataMatrix)));
            }

            // Each report type gets its own collection; a style whose ReportType matches none of
            // these five appears in no list.
            _checkList = new ObservableCollection<ReportHeaderDTO>(allStyles.Where(x => x.ReportType == ReportTypeEnum.CheckList));
            _trayFlyerSheetList = new ObservableCollection<ReportHeaderDTO>(allStyles.Where(x => x.ReportType == ReportTypeEnum.TrayFlyerSheet));
            _mainLabel = new ObservableCollection<ReportHeaderDTO>(allStyles.Where(x => x.ReportType == ReportTypeEnum.MainLabel));
            _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(allStyles.Where(x => x.ReportType == ReportTypeEnum.SecondaryLabel));
            _tagLabel = new ObservableCollection<ReportHeaderDTO>(allStyles.Where(x => x.ReportType == ReportTypeEnum.TagLabel));

            // Label size narrows only the main and secondary label lists; check list, tray flyer
            // sheet and tag label styles keep every size.
            if (PrintStyleLabelSize378)
            {
                _mainLabel = new ObservableCollection<ReportHeaderDTO>(_mainLabel.Where(x => x.LabelSettingType == LabelSettingTypeEnum.Label378));
                _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(_secondaryLabel.Where(x => x.LabelSettingType == LabelSettingTypeEnum.Label378));
            }
            else if (PrintStyleLabelSize379)
            {
                _mainLabel = new ObservableCollection<ReportHeaderDTO>(_mainLabel.Where(x => x.LabelSettingType == LabelSettingTypeEnum.Label379));
                _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(_secondaryLabel.Where(x => x.LabelSettingType == LabelSettingTypeEnum.Label379));
            }
			else if (PrintStyleLabelSizeOther)
			{
				// "Other" keeps any size that is neither 378 nor 379, e.g. with DataMatrix and
				// Other selected, a DataMatrix main label of size 378 is dropped.
				_mainLabel = new ObservableCollection<ReportHeaderDTO>(_mainLabel.Where(x => x.LabelSettingType != LabelSettingTypeEnum.Label378 && x.LabelSettingType != LabelSettingTypeEnum.Label379));
                _secondaryLabel = new ObservableCollection<ReportHeaderDTO>(_secondaryLabel.Where(x => x.LabelSettingType != LabelSettingTypeEnum.Label378 && x.LabelSettingType != LabelSettingTypeEnum.Label379));
			}

            // Runs after filtering so a saved default that the filters removed is put back into
            // its list.
            CheckExistingSettingInList();

            // These five notifications cover the new collection instances created above, even when
            // CheckExistingSettingInList added nothing.
            RaisePropertyChanged(() => CheckListStyles);
            RaisePropertyChanged(() => TrayFlyerSheetStyles);
            RaisePropertyChanged(() => MainLabelStyles);
            RaisePropertyChanged(() => SecondaryLabelStyles);
            RaisePropertyChanged(() => TagLabelStyles);
        }

        /// <summary>
        /// For each of the five defaults in Setting, looks the report up by name in the unfiltered
        /// _allReports and appends it to the matching list if no entry with the same Id is there.
        /// With no Setting, nothing changes.
        /// </summary>
        public void CheckExistingSettingInList()
        {
            if (Setting != null)
            {
                // An empty default name or an empty report set skips this list.
                if (!string.IsNullOrEmpty(Setting.DefaultCheckList) &&_allReports != null && _allReports.Any())
                {
                    // Matches on ReportName, taking the first report with that name; a name with
                    // no match adds nothing.
                    var selected = _allReports.FirstOrDefault(x => x.ReportName == Setting.DefaultCheckList);
                    // Comparing by Id stops the default being added twice when the filters already
                    // kept it.
                    if (selected != null && !_checkList.Any(x => x.Id == selected.Id))
                    {
                        // Added at the end, so it sits after the sorted entries rather than in
                        // description order.
                        _checkList.Add(selected);
                        RaisePropertyChanged(() => CheckListStyles);
                    }
                }

                if (!string.IsNullOrEmpty(Setting.DefaultTrayFlyerSheet) && _allReports != null && _allReports.Any())
                {
                    var selected = _allReports.FirstOrDefault(x => x.ReportName == Setting.DefaultTrayFlyerSheet);
                    if (selected != null && !_trayFlyerSheetList.Any(x => x.Id == selected.Id))
                    {
                        _trayFlyerSheetList.Add(selected);
                        RaisePropertyChanged(() => TrayFlyerSheetStyles);
                    }
                }

                if (!string.IsNullOrEmpty(Setting.DefaultMainLabel) && _allReports != null && _allReports.Any())
                {
                    var selected = _allReports.FirstOrDefault(x => x.ReportName == Setting.DefaultMainLabel);
                    if (selected != null && !_mainLabel.Any(x => x.Id == selected.Id))
                    {
                        _mainLabel.Add(selected);
                        RaisePropertyChanged(() => MainLabelStyles);
                    }
                }

                if (!string.IsNullOrEmpty(Setting.DefaultSecondaryLabel) && _allReports != null && _allReports.Any())
                {
                    var selected = _allReports.FirstOrDefault(x => x.ReportName == Setting.DefaultSecondaryLabel);
                    if (selected != null && !_secondaryLabel.Any(x => x.Id == selected.Id))
                    {
                        _secondaryLabel.Add(selected);
                        RaisePropertyChanged(() => SecondaryLabelStyles);
                    }
                }

                if (!string.IsNullOrEmpty(Setting.DefaultTagLabel) && _allReports != null && _allReports.Any())
                {
                    var selected = _allReports.FirstOrDefault(x => x.ReportName == Setting.DefaultTagLabel);
                    if (selected != null && !_tagLabel.Any(x => x.Id == selected.Id))
                    {
                        _tagLabel.Add(selected);
                        RaisePropertyChanged(() => TagLabelStyles);
                    }
                }
            }
        }
		#endregion
    }
}
