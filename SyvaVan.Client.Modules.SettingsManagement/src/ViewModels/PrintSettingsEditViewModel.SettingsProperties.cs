/*
 * Holds a site's editable print and label settings as bindable properties on a nested view-model
 * that raises Prism change notifications. Almost every property follows one pattern. The setter
 * compares the new value with its backing field and returns at once if they are equal. Otherwise
 * it stores the value and raises PropertyChanged, naming the property through a lambda, so a bound
 * view refreshes only on a real change. Only the ChecklistShowPendingItemActionRecords setter
 * writes another property: it clears the auto-hide flag when switched off. No setter validates,
 * trims or normalises its value.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Infrastructure.Services;
using System.Windows.Media.Animation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	/// <summary>
	/// ViewModel for the site settings.
	/// </summary>
	public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
	{
		#region SettingsViewModel Class

		public sealed partial class SettingsViewModel : NotificationObject
		{
			#region SettingsViewModel Properties

			#region Startup Form

			/// <summary>
			/// The value is stored exactly as given. Null and an empty string count as different
			/// values, so going from null to "" still stores the empty string and raises a
			/// notification. String == compares contents ordinally, not references.
			/// </summary>
			public string DefaultSecondaryLabel
			{
				get { return _defaultSecondaryLabel; }
				set
				{
					// This early return stops two-way bindings from looping. When the view writes
					// back the value it just received, nothing is stored and no event is raised.
					if (_defaultSecondaryLabel == value) return;
					_defaultSecondaryLabel = value;
					// The property is passed as an expression, and the event name is taken from
					// that lambda rather than a string literal, so a rename of the property
					// carries through to the notification.
					RaisePropertyChanged(() => DefaultSecondaryLabel);
				}
			}

			/// <summary>
			/// A value that differs only in letter case is not equal under ordinal comparison, so
			/// it is stored and raises a notification.
			/// </summary>
			public string DefaultTagLabel
			{
				get { return _defaultTagLabel; }
				set
				{
					if (_defaultTagLabel == value) return;
					_defaultTagLabel = value;
					RaisePropertyChanged(() => DefaultTagLabel);
				}
			}

			#endregion

			#region Single-use Layout Settings

			public bool NoSecondUseTraySet
			{
				get { return _noSecondUseTraySet; }
				set
				{
					if (_noSecondUseTraySet == value) return;
					_noSecondUseTraySet = value;
					RaisePropertyChanged(() => NoSecondUseTraySet);
				}
			}

			public bool NoSecondUseSoftPack
			{
				get { return _noSecondUseSoftPack; }
				set
				{
					if (_noSecondUseSoftPack == value) return;
					_noSecondUseSoftPack = value;
					RaisePropertyChanged(() => NoSecondUseSoftPack);
				}
			}

			public bool NoSecondUseInstrumentPack
			{
				get { return _noSecondUseInstrumentPack; }
				set
				{
					if (_noSecondUseInstrumentPack == value) return;
					_noSecondUseInstrumentPack = value;
					RaisePropertyChanged(() => NoSecondUseInstrumentPack);
				}
			}

			public bool NoSecondUseWardPack
			{
				get { return _noSecondUseWardPack; }
				set
				{
					if (_noSecondUseWardPack == value) return;
					_noSecondUseWardPack = value;
					RaisePropertyChanged(() => NoSecondUseWardPack);
				}
			}

			public bool NoSecondUseSingles
			{
				get { return _noSecondUseSingle; }
				set
				{
					if (_noSecondUseSingle == value) return;
					_noSecondUseSingle = value;
					RaisePropertyChanged(() => NoSecondUseSingles);
				}
			}

			#endregion

			#region Print Detail Layout Settings

			/// <summary>
			/// Each flag in this group is stored on its own. Setting one never changes another, and
			/// any combination is accepted.
			/// </summary>
			public bool ShowSterileMethod
			{
				get { return _showSterileMethod;}
				set
				{
					// The early return is split over two lines, but it behaves like its
					// neighbours: an unchanged value is neither stored nor notified.
					if (_showSterileMethod == value)
						return;
					_showSterileMethod = value;
					RaisePropertyChanged(() => ShowSterileMethod);
				}
			}

			public bool ShowSterileLabel
			{
				get { return _showSterileLabel; }
				set
				{
					if (_showSterileLabel == value) return;
					_showSterileLabel = value;
					RaisePropertyChanged(() => ShowSterileLabel);
				}
			}

			public bool ShowManufactureDate
			{
				get { return _showManufactureDate; }
				set
				{
					if (_showManufactureDate == value) return;
					_showManufactureDate = value;
					RaisePropertyChanged(() => ShowManufactureDate);
				}
			}

			public bool ShowExpiryDate
			{
				get { return _showExpiryDate; }
				set
				{
					if (_showExpiryDate == value) return;
					_showExpiryDate = value;
					RaisePropertyChanged(() => ShowExpiryDate);
				}
			}

			public bool ShowRating
			{
				get { return _showRating; }
				set
				{
					if (_showRating == value) return;
					_showRating = value;
					RaisePropertyChanged(() => ShowRating);
				}
			}

			/// <summary>
			/// Unlike its boolean neighbours this is free text. Any string, including null, is
			/// accepted unchanged, and only a value that differs from the stored one raises a
			/// notification.
			/// </summary>
			public string StockCodeDisplay
			{
				get { return _stockCodeDisplay; }
				set
				{
					if (_stockCodeDisplay == value) return;
					_stockCodeDisplay = value;
					RaisePropertyChanged(() => StockCodeDisplay);
				}
			}

			public bool ShowContentSummary
			{
				get { return _showContentSummary; }
				set
				{
					if (_showContentSummary == value) return;
					_showContentSummary = value;
					RaisePropertyChanged(() => ShowContentSummary);
				}
			}
			#endregion

			#region Checklist page

			/// <summary>
			/// The property is spelled CheckList with a capital L while its field uses _checklist.
			/// Bindings must match the property spelling, because the event name comes from the
			/// lambda.
			/// </summary>
			public bool CheckListShowInstrumentsAdded
			{
				get { return _checklistShowInstrumentsAdded; }
				set
				{
					if (_checklistShowInstrumentsAdded == value) return;
					_checklistShowInstrumentsAdded = value;
					RaisePropertyChanged(() => CheckListShowInstrumentsAdded);
				}
			}

			public bool ChecklistShowSharpsRemovedSection
			{
				get { return _checklistShowSharpsRemovedSection; }
				set
				{
					if (_checklistShowSharpsRemovedSection == value) return;
					_checklistShowSharpsRemovedSection = value;
					RaisePropertyChanged(() => ChecklistShowSharpsRemovedSection);
				}
			}

			public bool ChecklistRepeatContentHeaderOnEachPage
			{
				get { return _checklistRepeatContentHeaderOnEachPage; }
				set
				{
					if (_checklistRepeatContentHeaderOnEachPage == value) return;
					_checklistRepeatContentHeaderOnEachPage = value;
					RaisePropertyChanged(() => ChecklistRepeatContentHeaderOnEachPage);
				}
            }
            /// <summary>
            /// The property name reads BarcodeCodeOnly. Bindings must use that exact spelling,
            /// since the notification name is derived from it.
            /// </summary>
            public bool ChecklistFooterBarcodeCodeOnly
            {
                get { return _checklistFooterBarcodeCodeOnly; }
                set
                {
                    if (_checklistFooterBarcodeCodeOnly == value) return;
                    _checklistFooterBarcodeCodeOnly = value;
                    RaisePropertyChanged(() => ChecklistFooterBarcodeCodeOnly);
                }
            }

			/// <summary>
			/// Turning this flag off also forces ChecklistAutoHidePendingItemActionBoxWhenZero off.
			/// Turning it on leaves the auto-hide flag at whatever value it had, which is false
			/// after any earlier switch-off, until it is set separately.
			/// </summary>
			public bool ChecklistShowPendingItemActionRecords
			{
				get { return _checklistShowPendingItemActionRecords; }
				set
				{
					if (_checklistShowPendingItemActionRecords == value) return;
					_checklistShowPendingItemActionRecords = value;
					// This property's own notification is raised before the dependent change
					// below. A handler for this event therefore still reads the old auto-hide
					// value at that moment.
					RaisePropertyChanged(() => ChecklistShowPendingItemActionRecords);

					// The assignment goes through the public setter, not the field, so the
					// auto-hide property raises its own notification. If it was already false,
					// that setter's guard returns without an event. Example: show=true and
					// autoHide=true, then setting show=false raises two events, first for show and
					// then for autoHide.
					if (_checklistShowPendingItemActionRecords == false)
						ChecklistAutoHidePendingItemActionBoxWhenZero = false;
				}
			}

			/// <summary>
			/// This setter does not read ChecklistShowPendingItemActionRecords, so it can be set
			/// true directly while that flag is false. It is cleared only when the other setter
			/// switches off.
			/// </summary>
			public bool ChecklistAutoHidePendingItemActionBoxWhenZero
			{
				get { return _checklistAutoHidePendingItemActionBoxWhenZero; }
				set
				{
					if (_checklistAutoHidePendingItemActionBoxWhenZero == value) return;
					_checklistAutoHidePendingItemActionBoxWhenZero = value;
					RaisePropertyChanged(() => ChecklistAutoHidePendingItemActionBoxWhenZero);
				}
			}
			/// <summary>
			/// This flag stands apart from the other checklist flags. Neither the pending-item
			/// cascade nor any other setter writes it.
			/// </summary>
			public bool ChecklistPrintingDuplex
			{
				get { return _checklistPrintingDuplex; }
				set
				{
					if (_checklistPrintingDuplex == value) return;
					_checklistPrintingDuplex = value;
					RaisePropertyChanged(() => ChecklistPrintingDuplex);
				}
			}

			#endregion

			#region Tray Content Label header/footer/user content options

			/// <summary>
			/// Each Display flag here is stored separately from the text properties after it.
			/// Turning a Display flag off leaves those texts unchanged, so they are still there if
			/// it is turned back on.
			/// </summary>
			public bool DisplayLabelHeader
			{
				get { return _displayLabelHeader; }
				set
				{
					if (_displayLabelHeader == value) return;
					_displayLabelHeader = value;
					RaisePropertyChanged(() => DisplayLabelHeader);
				}
			}

			/// <summary>
			/// Header and footer texts are numbered One and Two in the property names but 1 and 2
			/// in the backing fields (_labelHeader1, _labelFooter2 and so on).
			/// </summary>
			public string LabelHeaderOne
			{
				get { return _labelHeader1; }
				set
				{
					if (_labelHeader1 == value) return;
					_labelHeader1 = value;
					RaisePropertyChanged(() => LabelHeaderOne);
				}
			}

			public string LabelHeaderTwo
			{
				get { return _labelHeader2; }
				set
				{
					if (_labelHeader2 == value) return;
					_labelHeader2 = value;
					RaisePropertyChanged(() => LabelHeaderTwo);
				}
			}

			public bool DisplayLabelFooter
			{
				get { return _displayLabelFooter; }
				set
				{
					if (_displayLabelFooter == value) return;
					_displayLabelFooter = value;
					RaisePropertyChanged(() => DisplayLabelFooter);
				}
			}

			public string LabelFooterOne
			{
				get { return _labelFooter1; }
				set
				{
					if (_labelFooter1 == value) return;
					_labelFooter1 = value;
					RaisePropertyChanged(() => LabelFooterOne);
				}
			}

			public string LabelFooterTwo
			{
				get { return _labelFooter2; }
				set
				{
					if (_labelFooter2 == value) return;
					_labelFooter2 = value;
					RaisePropertyChanged(() => LabelFooterTwo);
				}
			}

			public bool DisplayUserText
			{
				get { return _displayUserText; }
				set
				{
					if (_displayUserText == value) return;
					_displayUserText = value;
					RaisePropertyChanged(() => DisplayUserText);
				}
			}

			/// <summary>
			/// The user texts follow the same split naming: the property UserDefinedTextOne is
			/// backed by _userText1, and Two by _userText2.
			/// </summary>
			public string UserDefinedTextOne
			{
				get { return _userText1; }
				set
				{
					if (_userText1 == value) return;
					_userText1 = value;
					RaisePropertyChanged(() => UserDefinedTextOne);
				}
			}

			public string UserDefinedTextTwo
			{
				get { return _userText2; }
				set
				{
					if (_userText2 == value) return;
					_userText2 = value;
					RaisePropertyChanged(() => UserDefinedTextTwo);
				}
			}

			/// <summary>
			/// UseGIAICode and TrayTagGS1StyleGIAIBarcode are two separate flags, and neither
			/// setter reads the other, so they can disagree.
			/// </summary>
			public bool UseGIAICode
			{
				get { return _useGIAICode; }
				set
				{
					if (_useGIAICode == value) return;
					_useGIAICode = value;
					RaisePropertyChanged(() => UseGIAICode);
				}
			}
			public bool ShowPost97RatingMessage
			{
				get { return _showPost97RatingMessage; }
				set
				{
					if (_showPost97RatingMessage == value) return;
					_showPost97RatingMessage = value;
					RaisePropertyChanged(() => ShowPost97RatingMessage );
				}
			}
			/// <summary>
			/// The message text is kept whatever ShowPost97RatingMessage holds. The flag neither
			/// clears nor resets it.
			/// </summary>
			public string Post97RatingMessageText
			{
				get { return _post97RatingMessageText; }
				set
				{
					// Because string equality is exact, a text that differs only by trailing
					// spaces counts as a change and raises an event.
					if (_post97RatingMessageText == value) return;
					_post97RatingMessageText = value;
					RaisePropertyChanged(() => Post97RatingMessageText  );
				}
			}
			/// <summary>
			/// The getter is written over several lines but only returns the backing field. No
			/// value is computed or defaulted.
			/// </summary>
			public string LabelTransferPointLevelDisplay
			{
				get
				{
					return _labelTransferPointLevelDisplay;
				}
				set
				{
					if (_labelTransferPointLevelDisplay == value) return;
					_labelTransferPointLevelDisplay = value;
					RaisePropertyChanged(() => LabelTransferPointLevelDisplay);
				}
			}

			

			#endregion

			#region PackedTray Logo

			public bool PrintWideBarcodeLabel
			{
				get { return _printWideBarcodeLabel; }
				set
				{
					if (_printWideBarcodeLabel == value) return;
					_printWideBarcodeLabel = value;
					RaisePropertyChanged(() => PrintWideBarcodeLabel);
				}
			}

			/// <summary>
			/// Is2DBarcode and IsLinearBarcode have independent setters. Setting one true does not
			/// clear the other, so both can be true or both false. Code that needs exactly one must
			/// check both.
			/// </summary>
			public bool Is2DBarcode
			{
				get { return _is2DBarcode; }
				set
				{
					if (_is2DBarcode == value) return;
					_is2DBarcode = value;
					RaisePropertyChanged(() => Is2DBarcode);
				}
			}

			public bool IsLinearBarcode
			{
				get { return _isLinearBarcode; }
				set
				{
					if (_isLinearBarcode == value) return;
					_isLinearBarcode = value;
					RaisePropertyChanged(() => IsLinearBarcode);
				}
			}

			//Packer Ref
			public bool PrintUsePackerRef
			{
				// Like the other getters it returns the stored flag as is. The default is the
				// backing field's initial value until a setter runs.
				get { return _printUsePackerRef; }
				set
				{
					if (_printUsePackerRef == value) return;
					_printUsePackerRef = value;
					RaisePropertyChanged(() => PrintUsePackerRef);
				}
			}

			//Expiry GS1-Style 'GIAI' Barcodes
			public bool TrayTagGS1StyleGIAIBarcode
			{
				get { return _trayTagGS1StyleGIAIBarcode; }
				set
				{
					if (_trayTagGS1StyleGIAIBarcode == value) return;
					_trayTagGS1StyleGIAIBarcode = value;
					RaisePropertyChanged(() => TrayTagGS1StyleGIAIBarcode);
				}
			}

			#endregion

			#region Single-Use Print Settings

			/// <summary>
			/// These five default label strings are stored as given. The setters supply no
			/// fallback, so each property reads the last assigned value or the field's initial
			/// value.
			/// </summary>
			public string DefaultHeavyLabel
			{
				get { return _defaultHeavyLabel; }
				set
				{
					if (_defaultHeavyLabel == value) return;
					_defaultHeavyLabel = value;
					RaisePropertyChanged(() => DefaultHeavyLabel);
				}
			}

			public string DefaultPriorityLabel
			{
				get { return _defaultPriorityLabel; }
				set
				{
					if (_defaultPriorityLabel == value) return;
					_defaultPriorityLabel = value;
					RaisePropertyChanged(() => DefaultPriorityLabel);
				}
			}

			public string DefaultMissingLabel
			{
				get { return _defaultMissingLabel; }
				set
				{
					if (_defaultMissingLabel == value) return;
					_defaultMissingLabel = value;
					RaisePropertyChanged(() => DefaultMissingLabel);
				}
			}

			public string DefaultFreeFormatLabel
			{
				get { return _defaultFreeFormatLabel; }
				set
				{
					if (_defaultFreeFormatLabel == value) return;
					_defaultFreeFormatLabel = value;
					RaisePropertyChanged(() => DefaultFreeFormatLabel);
				}
			}

			public string DefaultItemActionLabel
			{
				get { return _defaultItemActionLabel; }
				set
				{
					if (_defaultItemActionLabel == value) return;
					_defaultItemActionLabel = value;
					RaisePropertyChanged(() => DefaultItemActionLabel);
				}
			}

			#endregion

			#region Missing Item Label

			/// <summary>
			/// A single boolean in its own region. As with the others, setting it to its current
			/// value raises nothing.
			/// </summary>
			public bool MissingItemLabelShowAll
			{
				get { return _missingItemLabelShowAll; }
				set
				{
					if (_missingItemLabelShowAll == value) return;
					_missingItemLabelShowAll = value;
					RaisePropertyChanged(() => MissingItemLabelShowAll);
				}
			}

			#endregion

			#region Heavy Label

			/// <summary>
			/// The value is a double compared with ==. NaN never equals itself, so every assignment
			/// of NaN is stored and raises a notification. Zero and negative values are accepted as
			/// they are, since there is no range check. For example, 0.1 + 0.2 and 0.3 differ as
			/// doubles, so assigning one after the other raises an event.
			/// </summary>
			public double HeavyLabelTriggerWeight
			{
				get { return _heavyLabelTriggerWeight; }
				set
				{
					if (_heavyLabelTriggerWeight == value) return;
					_heavyLabelTriggerWeight = value;
					RaisePropertyChanged(() => HeavyLabelTriggerWeight);
				}
			}

			#endregion

			#region Checklist

			/// <summary>
			/// The left and right column labels are separate strings. Changing one never touches
			/// the other.
			/// </summary>
			public string ChecklistLeftColumnLabel
			{
				get { return _checklistLeftColumnLabel; }
				set
				{
					if (_checklistLeftColumnLabel == value) return;
					_checklistLeftColumnLabel = value;
					RaisePropertyChanged(() => ChecklistLeftColumnLabel);
				}
			}

			public string ChecklistRightColumnLabel
			{
				get { return _checklistRightColumnLabel; }
				set
				{
					if (_checklistRightColumnLabel == value) return;
					_checklistRightColumnLabel = value;
					RaisePropertyChanged(() => ChecklistRightColumnLabel);
				}
			}

			/// <summary>
			/// Checklist signatures are named by a two-digit number, with the first digit 1 to 4
			/// and the second 1 to 3. Most have a Title string plus DateRequired and Autocomplete
			/// flags. The sets share no state, and no setter reads another.
			/// </summary>
			public string ChecklistSignature11Title
			{
				get { return _checklistSignature11Title; }
				set
				{
					if (_checklistSignature11Title == value) return;
					_checklistSignature11Title = value;
					RaisePropertyChanged(() => ChecklistSignature11Title);
				}
			}

			/// <summary>
			/// DateRequired is stored independently of the Title. An empty or null title does not
			/// turn it off.
			/// </summary>
			public bool ChecklistSignature11DateRequired
			{
				get { return _checklistSignature11DateRequired; }
				set
				{
					if (_checklistSignature11DateRequired == value) return;
					_checklistSignature11DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature11DateRequired);
				}
			}

			/// <summary>
			/// Autocomplete and DateRequired for the same signature have unrelated setters, so both
			/// may be true together.
			/// </summary>
			public bool ChecklistSignature11Autocomplete
			{
				get { return _checklistSignature11Autocomplete; }
				set
				{
					if (_checklistSignature11Autocomplete == value) return;
					_checklistSignature11Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature11Autocomplete);
				}
			}

			public string ChecklistSignature12Title
			{
				get { return _checklistSignature12Title; }
				set
				{
					if (_checklistSignature12Title == value) return;
					_checklistSignature12Title = value;
					RaisePropertyChanged(() => ChecklistSignature12Title);
				}
			}

			public bool ChecklistSignature12DateRequired
			{
				get { return _checklistSignature12DateRequired; }
				set
				{
					if (_checklistSignature12DateRequired == value) return;
					_checklistSignature12DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature12DateRequired);
				}
			}

			public bool ChecklistSignature12Autocomplete
			{
				get { return _checklistSignature12Autocomplete; }
				set
				{
					if (_checklistSignature12Autocomplete == value) return;
					_checklistSignature12Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature12Autocomplete);
				}
			}

			public string ChecklistSignature13Title
			{
				get { return _checklistSignature13Title; }
				set
				{
					if (_checklistSignature13Title == value) return;
					_checklistSignature13Title = value;
					RaisePropertyChanged(() => ChecklistSignature13Title);
				}
			}

			public bool ChecklistSignature13DateRequired
			{
				get { return _checklistSignature13DateRequired; }
				set
				{
					if (_checklistSignature13DateRequired == value) return;
					_checklistSignature13DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature13DateRequired);
				}
			}

			public bool ChecklistSignature13Autocomplete
			{
				get { return _checklistSignature13Autocomplete; }
				set
				{
					if (_checklistSignature13Autocomplete == value) return;
					_checklistSignature13Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature13Autocomplete);
				}
			}

			/// <summary>
			/// The signatures numbered 21 to 23 repeat the layout of 11 to 13, each with its own
			/// backing fields.
			/// </summary>
			public string ChecklistSignature21Title
			{
				get { return _checklistSignature21Title; }
				set
				{
					if (_checklistSignature21Title == value) return;
					_checklistSignature21Title = value;
					RaisePropertyChanged(() => ChecklistSignature21Title);
				}
			}

			public bool ChecklistSignature21DateRequired
			{
				get { return _checklistSignature21DateRequired; }
				set
				{
					if (_checklistSignature21DateRequired == value) return;
					_checklistSignature21DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature21DateRequired);
				}
			}

			public bool ChecklistSignature21Autocomplete
			{
				get { return _checklistSignature21Autocomplete; }
				set
				{
					if (_checklistSignature21Autocomplete == value) return;
					_checklistSignature21Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature21Autocomplete);
				}
			}

			public string ChecklistSignature22Title
			{
				get { return _checklistSignature22Title; }
				set
				{
					if (_checklistSignature22Title == value) return;
					_checklistSignature22Title = value;
					RaisePropertyChanged(() => ChecklistSignature22Title);
				}
			}

			public bool ChecklistSignature22DateRequired
			{
				get { return _checklistSignature22DateRequired; }
				set
				{
					if (_checklistSignature22DateRequired == value) return;
					_checklistSignature22DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature22DateRequired);
				}
			}

			public bool ChecklistSignature22Autocomplete
			{
				get { return _checklistSignature22Autocomplete; }
				set
				{
					if (_checklistSignature22Autocomplete == value) return;
					_checklistSignature22Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature22Autocomplete);
				}
			}

			public string ChecklistSignature23Title
			{
				get { return _checklistSignature23Title; }
				set
				{
					if (_checklistSignature23Title == value) return;
					_checklistSignature23Title = value;
					RaisePropertyChanged(() => ChecklistSignature23Title);
				}
			}

			public bool ChecklistSignature23DateRequired
			{
				get { return _checklistSignature23DateRequired; }
				set
				{
					if (_checklistSignature23DateRequired == value) return;
					_checklistSignature23DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature23DateRequired);
				}
			}

			public bool ChecklistSignature23Autocomplete
			{
				get { return _checklistSignature23Autocomplete; }
				set
				{
					if (_checklistSignature23Autocomplete == value) return;
					_checklistSignature23Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature23Autocomplete);
				}
			}

			/// <summary>
			/// The signatures numbered 31 to 33 repeat the same Title, DateRequired and
			/// Autocomplete layout with their own fields.
			/// </summary>
			public string ChecklistSignature31Title
			{
				get { return _checklistSignature31Title; }
				set
				{
					if (_checklistSignature31Title == value) return;
					_checklistSignature31Title = value;
					RaisePropertyChanged(() => ChecklistSignature31Title);
				}
			}

			public bool ChecklistSignature31DateRequired
			{
				get { return _checklistSignature31DateRequired; }
				set
				{
					if (_checklistSignature31DateRequired == value) return;
					_checklistSignature31DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature31DateRequired);
				}
			}

			public bool ChecklistSignature31Autocomplete
			{
				get { return _checklistSignature31Autocomplete; }
				set
				{
					if (_checklistSignature31Autocomplete == value) return;
					_checklistSignature31Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature31Autocomplete);
				}
			}

			public string ChecklistSignature32Title
			{
				get { return _checklistSignature32Title; }
				set
				{
					if (_checklistSignature32Title == value) return;
					_checklistSignature32Title = value;
					RaisePropertyChanged(() => ChecklistSignature32Title);
				}
			}

			public bool ChecklistSignature32DateRequired
			{
				get { return _checklistSignature32DateRequired; }
				set
				{
					if (_checklistSignature32DateRequired == value) return;
					_checklistSignature32DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature32DateRequired);
				}
			}

			public bool ChecklistSignature32Autocomplete
			{
				get { return _checklistSignature32Autocomplete; }
				set
				{
					if (_checklistSignature32Autocomplete == value) return;
					_checklistSignature32Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature32Autocomplete);
				}
			}

			public string ChecklistSignature33Title
			{
				get { return _checklistSignature33Title; }
				set
				{
					if (_checklistSignature33Title == value) return;
					_checklistSignature33Title = value;
					RaisePropertyChanged(() => ChecklistSignature33Title);
				}
			}

			public bool ChecklistSignature33DateRequired
			{
				get { return _checklistSignature33DateRequired; }
				set
				{
					if (_checklistSignature33DateRequired == value) return;
					_checklistSignature33DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature33DateRequired);
				}
			}

			public bool ChecklistSignature33Autocomplete
			{
				get { return _checklistSignature33Autocomplete; }
				set
				{
					if (_checklistSignature33Autocomplete == value) return;
					_checklistSignature33Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature33Autocomplete);
				}
			}

			/// <summary>
			/// The signatures numbered 41 and 42 follow the same layout. As with every title, any
			/// string or null is accepted.
			/// </summary>
			public string ChecklistSignature41Title
			{
				get { return _checklistSignature41Title; }
				set
				{
					if (_checklistSignature41Title == value) return;
					_checklistSignature41Title = value;
					RaisePropertyChanged(() => ChecklistSignature41Title);
				}
			}

			public bool ChecklistSignature41DateRequired
			{
				get { return _checklistSignature41DateRequired; }
				set
				{
					if (_checklistSignature41DateRequired == value) return;
					_checklistSignature41DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature41DateRequired);
				}
			}

			public bool ChecklistSignature41Autocomplete
			{
				get { return _checklistSignature41Autocomplete; }
				set
				{
					if (_checklistSignature41Autocomplete == value) return;
					_checklistSignature41Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature41Autocomplete);
				}
			}

			public string ChecklistSignature42Title
			{
				get { return _checklistSignature42Title; }
				set
				{
					if (_checklistSignature42Title == value) return;
					_checklistSignature42Title = value;
					RaisePropertyChanged(() => ChecklistSignature42Title);
				}
			}

			public bool ChecklistSignature42DateRequired
			{
				get { return _checklistSignature42DateRequired; }
				set
				{
					if (_checklistSignature42DateRequired == value) return;
					_checklistSignature42DateRequired = value;
					RaisePropertyChanged(() => ChecklistSignature42DateRequired);
				}
			}

			public bool ChecklistSignature42Autocomplete
			{
				get { return _checklistSignature42Autocomplete; }
				set
				{
					if (_checklistSignature42Autocomplete == value) return;
					_checklistSignature42Autocomplete = value;
					RaisePropertyChanged(() => ChecklistSignature42Autocomplete);
				}
			}

			/// <summary>
			/// Like every title here, it accepts any string or null as given and notifies only when
			/// the value actually differs.
			/// </summary>
			public string ChecklistSignature43Title
			{
				get { return _checklistSignature43Title; }
				set
				{
					if (_checklistSignature43Title == value) return;
					_checklistSignature43Title = value;
					RaisePropertyChanged(() => ChecklistSignature43Title);
				}
			}
			#endregion
			#endregion
        }
        #endregion
	}
}
