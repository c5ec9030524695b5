/*
 * Collects one GIAI code per copy of a pack being duplicated and hands the list back to the
 * caller. On navigation the view model loads the PackDuplicateOptionsDTO from the region context
 * and starts an empty code list. Add validates the typed code locally and against the backend
 * before appending it. Save compares the count with Model.Copies, writes the codes into
 * Model.NewReferenceList, navigates back and publishes the model through
 * DuplicatePackReferenceListChangedEvent; a boolean setting decides whether fewer codes than
 * copies may be saved.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Requests.Inventory;
using System.Text.RegularExpressions;
using SyvaVan.Common.Responses.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IDuplicateInventoryGIAIListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DuplicateInventoryGIAIListViewModel : ViewModelWithModel<PackDuplicateOptionsDTO>, IDuplicateInventoryGIAIListViewModel
    {
        /// <summary>
        /// Wraps a code string so list lookups compare by text. Data.Equals is ordinal and
        /// case-sensitive, so "abc" and "ABC" count as different codes.
        /// </summary>
        public sealed class GIAICode : Microsoft.Practices.Prism.ViewModel.NotificationObject
        {
            public GIAICode(string data)
            {
                this.Data = data;
            }

            public string Data { get; set; }

            public override bool Equals(object obj)
            {
                var other = obj as GIAICode;

                return other != null && Data.Equals(other.Data);
            }

            public override int GetHashCode()
            {
                return Data.GetHashCode();
            }
        }

        private DelegateCommand _addCommand;
        private DelegateCommand _saveCommand;
        private bool _isNewGIAIFocused;
        private string _newGIAI;
        private ObservableCollection<GIAICode> _newList;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// The first character may be ']' or a letter or digit, and every later one must be a
        /// letter or digit. For example, "]AB12" and "AB12" match, while "AB-12" and "AB 12" do
        /// not.
        /// </summary>
        private const string _alphaNumericRegExWithSpecialCharacter = @"^[\]0-9a-zA-Z][0-9a-zA-Z]*$";

        [ImportingConstructor]
        public DuplicateInventoryGIAIListViewModel(ISettingsService settingsService, IDuplicatePackDescriptionLengthValidator descriptionLengthValidator)
        {
            _settingsService = settingsService;
            _addCommand = new DelegateCommand(Add);
            _saveCommand = new DelegateCommand(Save);
            Validator = new DuplicatePackValidator(_settingsService, descriptionLengthValidator);
        }

        public ICommand AddCommand { get { return _addCommand; } }
        public ICommand SaveCommand { get { return _saveCommand; } }

        public string Title
        {
            get { return "Assign GIAI Codes"; }
        }

        public bool IsNewGIAIFocused
        {
            get
            {
                return _isNewGIAIFocused;
            }

            set
            {
                if (_isNewGIAIFocused != value)
                {
                    _isNewGIAIFocused = value;
                    RaisePropertyChanged(() => IsNewGIAIFocused);
                }
            }
        }

        public string NewGIAI
        {
            get
            {
                return _newGIAI;
            }

            set
            {
                if (_newGIAI != value)
                {
                    _newGIAI = value;
                    RaisePropertyChanged(() => NewGIAI);
                }
            }
        }

        public ObservableCollection<GIAICode> GIAICodeList
        {
            get
            {
                return _newList;
            }

            set
            {
                _newList = value;
                RaisePropertyChanged(() => GIAICodeList);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: blank, list already full, duplicate,
        /// bad format, then already assigned. The backend lookup comes last, so it only runs for a
        /// code that passed every local check.
        /// </summary>
        public void Add()
        {
            var isValid = true;
            // Trim needs NewGIAI to be non-null, which OnNavigatedToView ensures by setting it to
            // an empty string. Surrounding spaces are removed before any check, so " AB12 " is
            // stored as "AB12".
            NewGIAI = NewGIAI.Trim();

            if (string.IsNullOrWhiteSpace(NewGIAI))
            {
                isValid = false;
            }
            else if (GIAICodeList.Count == Model.Copies)
            {
                // With Copies 3 and three codes listed, a fourth is refused with "3 GIAI code(s)
                // required", so the list never grows past Model.Copies.
                RaiseNotificationRequest("GIAI Code", Model.Copies.ToString() + " GIAI code(s) required");
                isValid = false;
            }
            else if (GIAICodeList.Contains(new GIAICode(NewGIAI)))
            {
                RaiseNotificationRequest("GIAI Code", "GIAI Code (" + NewGIAI + ") has already been added to the list");

                isValid = false;
            }
            else if (!CheckFormatValid())
            {
                RaiseNotificationRequest("GIAI Code", "GIAI Code (" + NewGIAI + ") is not in a valid format");
                isValid = false;
            }
            else if (IsGIAIAssigned())
            {
                RaiseNotificationRequest("GIAI Code", "GIAI Code (" + NewGIAI + ") has already been assigned");
                isValid = false;
            }

            // On failure the text stays in the box so it can be corrected; on success the box is
            // cleared for the next code.
            if (isValid)
            {
                GIAICodeList.Add(new GIAICode(NewGIAI));
                NewGIAI = string.Empty;
            }

            IsNewGIAIFocused = true;
            RaisePropertyChanged(() => GIAICodeList);
        }

        private void Save()
        {
            // When there are fewer codes than copies, a true InvMngPackDuplicateRequired setting
            // blocks saving; otherwise the user is asked to confirm. For example, Copies 3 with no
            // codes gives "No GIAI Codes have been added but 3 copies will be created."
            if (GIAICodeList.Count < Model.Copies)
            {
                if (_settingsService.GetBooleanSetting(SettingEnum.InvMngPackDuplicateRequired))
                {
                    RaiseNotificationRequest("GIAI Codes", ((GIAICodeList.Count == 0) ? "No" : GIAICodeList.Count.ToString()) + " GIAI Codes have been added but " + Model.Copies.ToString() + " are required.");
                    return;
                }
                else
                {
                    RaiseConfirmInteractionRequest("GIAI Codes", ((GIAICodeList.Count == 0) ? "No" : GIAICodeList.Count.ToString()) + " GIAI Codes have been added but " + Model.Copies.ToString() + " copies will be created." + Environment.NewLine + Environment.NewLine + "Would you like to proceed?",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                OnSaveConfirmed();
                            }
                        }
                    );
                }
            }
            else
            {
                OnSaveConfirmed();
            }
        }

        private void OnSaveConfirmed()
        {
            // Only the code strings are passed on, as an array in the order they were added.
            Model.NewReferenceList = GIAICodeList.Select(x => x.Data).ToArray();
            // Navigates back first, then publishes the same Model instance, now carrying the
            // codes.
            GoBack();
            EventAggregator.GetEvent<DuplicatePackReferenceListChangedEvent>().Publish(Model);
        }

        private bool IsGIAIAssigned()
        {
            // The request is dispatched synchronously. A code counts as assigned when the response
            // names a non-empty entity Id; a null response counts as free.
            var response = DataService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = NewGIAI });
            return response != null && response.EntityId != Guid.Empty;
        }

        private bool CheckFormatValid()
        {
            return Regex.Match(NewGIAI, _alphaNumericRegExWithSpecialCharacter).Success;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Model = GetDataFromRegionContext<PackDuplicateOptionsDTO>();
            // A fresh empty list on each navigation, so codes from an earlier visit are not kept.
            GIAICodeList = new ObservableCollection<GIAICode>();

            base.OnNavigatedToView(navigationContext, callback);

            NewGIAI = string.Empty;
            IsNewGIAIFocused = true;
        }
    }
}
