/*
 * Shows a pack alert to the operator, lets them open the pack's documents, image and
 * non-conformance details, and then requires an operator badge scan (or a typed theatre operator
 * name) to acknowledge it. OnNavigatedToView must run first: it takes the PackAlertScanDTO from
 * the region context, reads the theatre settings into two mode flags, and refreshes the command
 * states. A scan entered through ScannedCode goes through ScanOperatorRequest to a username lookup
 * or a theatre operator attempt. On success the operator id (and any theatre name) is written back
 * into the model, the view navigates back, and the model is published through the event aggregator
 * for whichever code raised the alert.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; with KeepAlive false, Prism drops the instance from the
    /// region after navigating away, so each alert starts from fresh fields.
    /// </summary>
    [Export(typeof (IAlertScanViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AlertScanViewModel : ViewModelWithModel<PackAlertScanDTO>, IAlertScanViewModel
    {
        /// <summary>
        /// Each command pairs an action with a predicate over Model flags; OnNavigatedToView
        /// re-raises CanExecuteChanged on all of these except the scan command, which has no
        /// predicate.
        /// </summary>
        private DelegateCommand _technicalDocumentCommand;
        private DelegateCommand _informationDocumentCommand;
        private DelegateCommand _instructionDocumentCommand;
        private DelegateCommand _displayImageCommand;
        private DelegateCommand _displayPackItemCommand;
        private DelegateCommand _documentAssistCommand;
        private DelegateCommand _nonConformMediaCommand;
        private DelegateCommand _scanCommand;

        private bool _isScanFocused;
        private string _scannedCode;

        private readonly ILookupsDataService _lookUpsDataService;
        /// <summary>
        /// Cache of the pack's default image, filled by the first successful fetch and cleared on
        /// each navigation to this view.
        /// </summary>
        private ImageSource _packImage;

        /// <summary>
        /// Raised by DisplayPackItem and exposed through DisplayPackItemRequest so the view can
        /// show the non-conforming items.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _displayPackItemRequest;
        /// <summary>
        /// True only for an InstrumentUsage scan when the manual-mode setting is off; false means
        /// the operator types a name instead of scanning.
        /// </summary>
        private bool _isTheatreNormalMode;
        /// <summary>
        /// True only for an InstrumentUsage scan when a theatre operator scan is required; in
        /// normal mode this sends the scan through the plain username lookup.
        /// </summary>
        private bool _isTheatreUserScan;

        [ImportingConstructor]
        public AlertScanViewModel(ILookupsDataService lookUpsDataService)
        {
            _lookUpsDataService = lookUpsDataService;

            _technicalDocumentCommand = new DelegateCommand(ShowTechnicalDocument, CanShowTechnicalDocument);
            _informationDocumentCommand = new DelegateCommand(ShowInformationDocument, CanShowInformationDocument);
            _instructionDocumentCommand = new DelegateCommand(ShowInstructionDocument, CanShowInstructionDocument);
            _displayImageCommand = new DelegateCommand(DisplayImage, CanDisplayImage);
            _displayPackItemCommand = new DelegateCommand(DisplayPackItem, CanDisplayPackItem);
            _documentAssistCommand = new DelegateCommand(DocumentAssist, CanShowDocumentAssist);
            _nonConformMediaCommand = new DelegateCommand(NonConformMedia, CanNonConformMedia);
            _scanCommand = new DelegateCommand(ScanOperatorRequest);

            _displayPackItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public string Title => "Alert Triggered";

        public ICommand TechnicalDocumentCommand => _technicalDocumentCommand;
        public ICommand InformationDocumentCommand => _informationDocumentCommand;
        public ICommand InstructionDocumentCommand => _instructionDocumentCommand;
        public ICommand DisplayImageCommand => _displayImageCommand;
        public ICommand DisplayPackItemCommand => _displayPackItemCommand;
        public ICommand DoScan => _scanCommand;
        public ICommand DocumentAssistCommand => _documentAssistCommand;

        public ICommand NonConformMediaCommand => _nonConformMediaCommand;

        #endregion

        #region Properties

        /// <summary>
        /// True when the user code is null or whitespace; this reads Model without a null check, so
        /// it needs a model to be set.
        /// </summary>
        public bool IsDisplayUserCode => string.IsNullOrWhiteSpace(Model.PackUserCode);
        public bool IsDisplayGIAI => string.IsNullOrWhiteSpace(Model.PackGIAI);

        public bool IsDisplayPackItemButton => Model != null && Model.IsNonConformanceAlert;
        public bool IsShowNonConformMediaButton => Model != null && Model.IsNonConformanceAlert;
        
        public string Description => Model.PackDescription;
        public string UniqueCode => Model.PackCode;
        public string UserCode => Model.PackUserCode;
        public string GIAI => Model.PackGIAI;
        public string Message => Model.FlagMessage;

        public string ExpiryMessage => GetExpiryMessage();

        /// <summary>
        /// Picks the prompt from the area and the two theatre flags: InstrumentUsage in normal mode
        /// with a required user scan gives the theatre badge prompt, manual mode gives the name
        /// entry prompt, and any other case gives the plain badge prompt.
        /// </summary>
        public string ScanNameBadgeLabel
        {
            get
            {
                if (Model != null && Model.ScannedArea.Equals(ScannedAreaEnum.InstrumentUsage))
                {
                    if (_isTheatreNormalMode)
                    {
                        if (_isTheatreUserScan) return "Scan Theatre Operator Name Badge";
                        return "Scan Operator Name Badge";
                    }

                    return "Enter Theatre Operator Name";
                }

                return "Scan Operator Name Badge";
            }
        }

        /// <summary>
        /// Returns the first message that applies, in this order: recurring, expiry date, lock on
        /// read, then non-conformance. A model that matches none, or a null model, gives an empty
        /// string.
        /// </summary>
        private string GetExpiryMessage()
        {
            if (Model != null)
            {
                if (Model.IsRecurringEvent)
                {
                    return "This is a recurring Alert";
                }
                if (Model.FlagMessageExpiry != null)
                {
                    // Formats as a two-digit day, abbreviated month name and four-digit year.
                    return "This alert will expire on " + Model.FlagMessageExpiry.Value.ToString("dd MMM yyyy");
                }
                if (Model.IsLockedWhenMsgRead)
                {
                    // Incoming scans lock when the record is returned; every other area locks at
                    // the badge scan.
                    return Model.ScannedArea == ScannedAreaEnum.Incoming
                        ? "This item will be locked once the record has been returned."
                        : "This item will be locked once you have scanned your badge.";
                }
                if (Model.IsNonConformanceAlert)
                    return Model.NonConformancePackItems.Count > 0
                        ? "There are associated non conformed Stock Item(s)"
                        : "There are no associated non conformed Stock Items";
            }
            return string.Empty;
        }

        private bool CanShowTechnicalDocument()
        {
            return Model.IsPackTechnicalDocumentAssigned;
        }

        /// <summary>
        /// The guard repeats the CanExecute predicate, so a direct Execute call does nothing when
        /// no technical document is assigned.
        /// </summary>
        private void ShowTechnicalDocument()
        {
            if (!CanShowTechnicalDocument())
                return;

            GetDocument(DocumentTypeEnum.TechnicalQRG);
        }

        private bool CanShowInformationDocument()
        {
            return Model.IsPackInformationDocumentAssigned;
        }

        private void ShowInformationDocument()
        {
            if (!CanShowInformationDocument())
                return;

            GetDocument(DocumentTypeEnum.Information);
        }

        private bool CanShowInstructionDocument()
        {
            return Model.IsPackInstructionDocumentAssigned;
        }

        private void ShowInstructionDocument()
        {
            if (!CanShowInstructionDocument())
                return;

            GetDocument(DocumentTypeEnum.SteriQRG);
        }

        /// <summary>
        /// Asks for the pack's default document of the given type and handles the reply in a
        /// callback. A failed reply, or a reply with no entity or file stream, shows the
        /// unavailable message with the server's failure reason; otherwise focus returns to the
        /// scan box and the stream is opened under its file name.
        /// </summary>
        private void GetDocument(DocumentTypeEnum documentType)
        {
            DataService.DispatchRequest<GetTrayDefaultDocumentRequest, GetDocumentImageResponse>(new GetTrayDefaultDocumentRequest
            {
                TrayIdList = new List<Guid>
                {
                    Model.PackId
                },
                DocumentType = documentType
            }, response =>
            {
                if (!response.IsSuccess)
                {
                    UnavailableDocument(documentType, response.FailureReason);
                    return;
                }

                if (response.Entity == null || response.Entity.FileStream == null)
                {
                    UnavailableDocument(documentType, response.FailureReason);
                    return;
                }

                IsScanFocused = true;
                DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
            });
        }

        private void UnavailableDocument(DocumentTypeEnum documentType, string reason = "")
        {
            // The enum name is put into the text as is, e.g. TechnicalQRG gives "Unable to locate
            // the TechnicalQRG document associated with this item".
            var message = "Unable to locate the " + documentType + " document associated with this item";
            if (!string.IsNullOrWhiteSpace(reason))
            {
                message += Environment.NewLine;
                message += "Reason: " + reason;
            }

            // The closing callback puts focus back on the scan input so the badge can still be
            // scanned after the dialog.
            RaiseNotificationRequest("Unavailable Document", message, () => IsScanFocused = true);
        }

        private bool CanDisplayImage()
        {
            return Model.IsPackImageAssigned;
        }

        /// <summary>
        /// Uses the cached image when present; otherwise it fetches the pack's default image once,
        /// converts the stream to a bitmap, caches it and shows it. Any failure shows the
        /// unavailable-image notice.
        /// </summary>
        private void DisplayImage()
        {
            if (!CanDisplayImage())
                return;

            if (_packImage != null)
            {
                ShowImage();
            }
            else
            {
                DataService.DispatchRequest<GetPackDefaultImageRequest, GetDocumentImageResponse>(new GetPackDefaultImageRequest
                {
                    TrayIdList = new List<Guid>
                    {
                        Model.PackId
                    }
                }, response =>
                {
                    if (!response.IsSuccess || response.Entity == null || response.Entity.FileStream == null)
                    {
                        UnavailableImage(response.FailureReason);
                        return;
                    }

                    var fileStream = response.Entity.FileStream;

                    if (fileStream != null)
                    {
                        _packImage = ImageDocumentHelper.GetBitmapImage(fileStream);
                        ShowImage();
                    }
                    else
                    {
                        UnavailableImage(response.FailureReason);
                    }
                });
            }
        }

        /// <summary>
        /// Opens the full image view in the popup region, with the cached image as the last
        /// argument, and sets scan focus first so it is in place when the popup closes.
        /// </summary>
        private void ShowImage()
        {
            IsScanFocused = true;
            NavigateToView("PopupRegion", "FullImageView", null, _packImage);
        }

        private void UnavailableImage(string reason = "")
        {
            var message = "There are no images available for this Item";

            if (!string.IsNullOrWhiteSpace(reason))
            {
                message += Environment.NewLine;
                message += "Reason: " + reason;
            }
            RaiseNotificationRequest("Unavailable Image", message, () => IsScanFocused = true);
        }

        /// <summary>
        /// The button needs both a non-conformance alert and at least one linked item; an empty
        /// list leaves it disabled.
        /// </summary>
        private bool CanDisplayPackItem()
        {
            return Model.IsNonConformanceAlert && Model.NonConformancePackItems.Count > 0;
        }

        private void DisplayPackItem()
        {
            if (!CanDisplayPackItem())
                return;

            // The item list itself is the dialog content; closing it puts focus back on the scan
            // input.
            _displayPackItemRequest.Raise(new Confirmation
            {
                Title = "Non Conformance Stock",
                Content = Model.NonConformancePackItems
            }, confirmation => IsScanFocused = true);
        }

        /// <summary>
        /// Enabled when any one of the five media or document flags is set.
        /// </summary>
        private bool CanShowDocumentAssist()
        {
            return Model.IsPackImageAssigned
                || Model.IsPackInformationDocumentAssigned
                || Model.IsPackInstructionDocumentAssigned
                || Model.IsPackTechnicalDocumentAssigned
                || Model.IsPackVideoAssigned;
        }

        private void DocumentAssist()
        {
            if (!CanShowDocumentAssist())
                return;

            // The pack id goes to the document assist view as the "id" query parameter.
            var parameters = new UriQuery();

            parameters.Add("id", Model.PackId.ToString());

            NavigateToView("PopupRegion", "ImageDocumentAssistView", parameters, null);
        }

        /// <summary>
        /// NonConformanceId is nullable, so NonConformMedia reads its Value only after this check
        /// has passed.
        /// </summary>
        private bool CanNonConformMedia()
        {
            return Model.NonConformanceId != null && Model.HasNonConformanceMedia;
        }

        private void NonConformMedia()
        {
            if (!CanNonConformMedia())
                return;

            var parameters = new UriQuery();

            parameters.Add("id", Model.NonConformanceId.Value.ToString());

            NavigateToView("PopupRegion", "NonConformanceMediaView", parameters, null);
        }

        /// <summary>
        /// Bound to the scan input's focus; the change notification is raised only when the value
        /// differs.
        /// </summary>
        public bool IsScanFocused
        {
            get => _isScanFocused;
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        /// <summary>
        /// The incoming value goes through the scan modifier, and the stored text is the modifier's
        /// code, not the raw input. When the modifier marks the input as auto-enter, the scan
        /// command runs at once, so a scanner does not need a separate enter key.
        /// </summary>
        public string ScannedCode
        {
            get => _scannedCode;
            set
            {
                if (_scannedCode != value)
                {
                    var inputResult = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = inputResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (inputResult.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        #endregion

        #region Operator Scan

        /// <summary>
        /// Blank input is ignored. InstrumentUsage alerts take the theatre path and every other
        /// area takes the plain username lookup.
        /// </summary>
        private void ScanOperatorRequest()
        {
            if (string.IsNullOrWhiteSpace(ScannedCode)) return;

            if (Model.ScannedArea.Equals(ScannedAreaEnum.InstrumentUsage))
                ScanTheatreOperator();
            else
                ScanOperator();
        }

        private void ScanOperator()
        {
            // The scanned text is sent as the username; the reply's entity, which may be null,
            // goes to OnOperatorScanned.
            DataService.DispatchRequest<GetOperatorByUsernameRequest, OperatorResponse>(new GetOperatorByUsernameRequest
            {
                Username = ScannedCode
            }, response => { OnOperatorScanned(response.Entity); });
        }

        /// <summary>
        /// A null result or an empty id counts as failure. The code is cleared and focus restored
        /// only after the outcome is handled, so both branches still see the scanned text.
        /// </summary>
        private void OnOperatorScanned(OperatorFullDTO result)
        {
            if (result != null && result.Id != Guid.Empty)
                OnSuccessfulScan(result);
            else
                OnFailedScan(ScannedCode);

            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        /// <summary>
        /// The id is set on the model before publishing, so subscribers get the acknowledged alert
        /// after the view has navigated back.
        /// </summary>
        private void OnSuccessfulScan(OperatorFullDTO scanResult)
        {
            Model.ScanOperatorId = scanResult.Id;
            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertScanDTO>>().Publish(Model);
        }

        private void OnFailedScan(string scan)
        {
            var message = "The scanning of the Operator failed.";
            message += Environment.NewLine + Environment.NewLine;
            message += "Please scan a valid operator";

            RaiseNotificationRequest("Failed", message, () => IsScanFocused = true);
        }

        /// <summary>
        /// Normal mode with a required user scan uses the plain operator lookup. Otherwise a
        /// theatre scan attempt is sent for the default site location: in normal mode with the
        /// scanned text as username, and in manual mode with no username and BackgroundScan set.
        /// </summary>
        private void ScanTheatreOperator()
        {
            if (_isTheatreNormalMode && _isTheatreUserScan)
            {
                ScanOperator();
                return;
            }

            if ((_isTheatreNormalMode && !string.IsNullOrWhiteSpace(ScannedCode)) || !_isTheatreNormalMode)
            {
                var operatorCreds = new OperatorScanCredentialsDTO
                {
                    SiteLocationId = AuthorizationService.DefaultSiteLocationId
                };

                if (_isTheatreNormalMode && !string.IsNullOrWhiteSpace(ScannedCode))
                {
                    operatorCreds.Username = ScannedCode;
                }
    
                DataService.DispatchRequest<AttemptTheatreOperatorScanRequest, AttemptOperatorScanResponse>(
                    new AttemptTheatreOperatorScanRequest()
                    {
                        Credentials = operatorCreds,
                        BackgroundScan = !_isTheatreNormalMode
                    },
                    response => { OnTheatreOperatorScanned(response.Entity); }
                );
            }
        }

        /// <summary>
        /// Same success test as the plain scan. OnTheatreConfirm runs before ScannedCode is
        /// cleared, which manual mode depends on because it reads the typed name from ScannedCode.
        /// </summary>
        private void OnTheatreOperatorScanned(OperatorPermissionsDTO result)
        {
            if ((result != null) && (result.Id != Guid.Empty))
                OnTheatreConfirm(result);
            else
                OnFailedScan(ScannedCode);
            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        /// <summary>
        /// Marks the model as theatre-acknowledged. The name comes from the server's theatre
        /// username in normal mode or from the typed text in manual mode, and the operator id is
        /// the theatre operator id rather than the result's own id.
        /// </summary>
        private void OnTheatreConfirm(OperatorPermissionsDTO Operator)
        {
            Model.IsTheatreOperator = true;
            if (_isTheatreNormalMode)
            {
                Model.TheatreOperatorName = Operator.TheatreUsername;
            }
            else
            {
                Model.TheatreOperatorName = ScannedCode;
            }

            Model.ScanOperatorId = Operator.TheatreOperatorId;

            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertScanDTO>>().Publish(Model);
        }

        #endregion

        #region Override Methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The alert DTO arrives as the region context; everything below reads Model, so it has
            // to be set first.
            Model = navigationContext.NavigationService.Region.Context as PackAlertScanDTO;

            if (Model.ScannedArea.Equals(ScannedAreaEnum.InstrumentUsage))
            {
                // Normal mode is the inverse of the manual-mode setting; both flags are read only
                // for InstrumentUsage and forced false for other areas.
                _isTheatreNormalMode = !SettingService.GetBooleanSetting(SettingEnum.TheatreOperatorManualMode);
                _isTheatreUserScan = SettingService.GetBooleanSetting(SettingEnum.RequireTheatreOperatorScan);
            }
            else
            {
                _isTheatreNormalMode = false;
                _isTheatreUserScan = false;
            }


            // Clears any image cached for a previous alert so DisplayImage fetches this pack's
            // image.
            _packImage = null;

            base.OnNavigatedToView(navigationContext, callback);

            // These values are computed from Model and the mode flags, so the bindings are told to
            // re-read them once the new model is in place.
            RaisePropertyChanged(() => IsDisplayPackItemButton);
            RaisePropertyChanged(() => IsShowNonConformMediaButton);
            RaisePropertyChanged(() => ScanNameBadgeLabel);

            // Re-queries every Model-based predicate so button enablement matches the new pack's
            // flags.
            _displayImageCommand.RaiseCanExecuteChanged();
            _informationDocumentCommand.RaiseCanExecuteChanged();
            _instructionDocumentCommand.RaiseCanExecuteChanged();
            _technicalDocumentCommand.RaiseCanExecuteChanged();
            _displayPackItemCommand.RaiseCanExecuteChanged();
            _documentAssistCommand.RaiseCanExecuteChanged();
            _nonConformMediaCommand.RaiseCanExecuteChanged();

            // Leaves the cursor in the scan input so a badge can be scanned straight away.
            IsScanFocused = true;
        }

        #endregion

        /// <summary>
        /// Exposed for the view's interaction trigger that displays the non-conforming stock items.
        /// </summary>
        public IInteractionRequest DisplayPackItemRequest => _displayPackItemRequest;
    }
}
