/*
 * Runs an autoclave area scan screen. Setting the scanned code applies the authorization service's
 * modifier and can run the scan at once. The scan sends a ScanAutoclaveAreaRequest, and its
 * callback routes a success to the autoclave or the trolley load/unload service, asking the user
 * when a code matches both. A failure plays a sound, stores LastScanResult and, if a setting is
 * on, shows a large notification. EndScanProcess raises ScannedCodeValidated and puts focus back
 * on the scan box.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
  [Export(typeof(IAutoclaveAreaScanViewModel))]
  public class AutoclaveAreaScanViewModel : NavigationAwareViewModel, IAutoclaveAreaScanViewModel
  {
    private string _scannedCode;
    private ScanAutoclaveResultDTO _lastScanResult;
    private bool _isScanFocused;
    private DelegateCommand _scanCommand;

    private readonly IAutoclaveLoadUnloadService _autoclaveLoadUnloadService;
    private readonly IAutoclaveTrolleyLoadUnloadService _autoclaveTrolleyLoadUnloadService;

    /// <summary>
    /// Exposed through LargeNotificationView, and raised only from the failed-scan path when its
    /// setting is enabled.
    /// </summary>
    private readonly InteractionRequest<Confirmation> _largeNotificationView = new InteractionRequest<Confirmation>();

    [ImportingConstructor]
    public AutoclaveAreaScanViewModel(IAutoclaveLoadUnloadService autoclaveLoadUnloadService, IAutoclaveTrolleyLoadUnloadService autoclaveTrolleyLoadUnloadService, ISettingsService settingsService)
    {
      // The command has no can-execute check, so it is always enabled; blank codes are filtered
      // inside ScanAutoclaveArea instead.
      _scanCommand = new DelegateCommand(ScanAutoclaveArea);
      ScannedCodeValidated = new InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification>();

      _autoclaveLoadUnloadService = autoclaveLoadUnloadService;
      _autoclaveTrolleyLoadUnloadService = autoclaveTrolleyLoadUnloadService;

      // The two converters are shared singletons, so each construction overwrites the settings
      // service they read.
      ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
      ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
    }

    /// <summary>
    /// Gets or sets the scanned code that the user has happened to input.
    /// </summary>
    public string ScannedCode
    {
      get { return _scannedCode; }
      set
      {
        if (_scannedCode == value)
          return;

        // The stored value is the modified code, so the equality check above compares the raw
        // incoming text against the previously modified code.
        ScanValueModifierResult result = AuthorizationService.ScanValueApplyModifier(value);
        _scannedCode = result.Code;

        RaisePropertyChanged(() => ScannedCode);

        // When the modifier reports auto-enter, the scan runs straight away without the user
        // invoking the command.
        if (result.IsAutoEnter)
          DoScan.Execute(null);
      }
    }

    /// <summary>
    /// Gets or sets the result of the last scan.
    /// </summary>
    public ScanAutoclaveResultDTO LastScanResult
    {
      get { return _lastScanResult; }
      set
      {
        // This compares references, so OnAutoclaveAreaScanned clears it to null first; otherwise
        // reassigning the same DTO after changing it in place would raise no change notification.
        if (ReferenceEquals(_lastScanResult, value))
          return;

        _lastScanResult = value;
        RaisePropertyChanged(() => LastScanResult);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the view should have its focus on the scan box
    /// </summary>
    public bool IsScanFocused
    {
      get { return _isScanFocused; }
      set
      {
        if (_isScanFocused == value)
          return;

        _isScanFocused = value;
        RaisePropertyChanged(() => IsScanFocused);
      }
    }

    /// <summary>
    /// Gets the command that performs the scanning operation.
    /// </summary>
    public ICommand DoScan
    {
      get
      {
        return _scanCommand;
      }
    }

    public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

    private void ScanAutoclaveArea()
    {
      // A null, empty or whitespace code sends no request and leaves focus and LastScanResult
      // unchanged.
      if (string.IsNullOrWhiteSpace(ScannedCode))
        return;

      // Both skip flags are false, so the server looks up both autoclaves and trolleys for the
      // code; the result arrives asynchronously in the callback.
      DataService.DispatchRequest<ScanAutoclaveAreaRequest, Common.Responses.Autoclave.ScanAutoclaveAreaResponse>(new ScanAutoclaveAreaRequest { ScannedCode = ScannedCode, IsSkipAutoclaveTrolleyScan = false, IsSkipAutoclaveScan = false }
                                                                                                                 , (response =>
                                                                                                                   {
                                                                                                                     OnAutoclaveAreaScanned(response.ScanAutoclaveResult);
                                                                                                                   }));
    }

    private void OnAutoclaveAreaScanned(ScanAutoclaveResultDTO result)
    {
      if (result.Status == ScanStatusEnum.Success)
      {
        LastScanResult = null;

        // A code that matches both kinds asks the user to choose. A code that matches only an
        // autoclave goes to the autoclave path, and every other success is treated as a trolley
        // match.
        if (result.Autoclave != null && result.AutoclaveTrolley != null)
        {
          DetermineWhichType(result);
        }
        else if (result.Autoclave != null)
          LoadUnloadAutoclave(result);
        else 
          LoadUnloadAutoclaveTrolley(result);
      }
      else
      {
        SoundPlayerService.PlaySound("Failure.wav");
        LastScanResult = result;
        OnFailedScan(result);
      }

      // This runs for every result, including the both-matched case, where the choice callback
      // ends the scan process a second time.
      EndScanProcess();
    }

    private void DetermineWhichType(ScanAutoclaveResultDTO result)
    {
      var msg = "An Autoclave and an Autoclave Trolley have both been found for the same code!" + Environment.NewLine +
                "Autoclave: " + result.Autoclave.Name + Environment.NewLine +
                "Trolley: " + result.AutoclaveTrolley.Name + Environment.NewLine + Environment.NewLine +
                "Please select which one to use";

      // The callback's flag picks the autoclave path when true and the trolley path when false,
      // then ends the scan process once the choice is made.
      RaiseConfirmInteractionRequest("Scan Result", msg, "Autoclave", "Trolley",
        selectAutoclave =>
        {
          if (selectAutoclave)
          {
            LoadUnloadAutoclave(result);
            EndScanProcess();
          }
          else
          {
            LoadUnloadAutoclaveTrolley(result);
            EndScanProcess();
          }
        }
        );
    }

    private void LoadUnloadAutoclave(ScanAutoclaveResultDTO result)
    {
      // An inactive check comes before the out-of-service check. Each one turns the success into a
      // failure in place, keeps the scanned code and calls no service.
      if (!result.Autoclave.IsActive)
      {
        result.Status = ScanStatusEnum.Failed;
        result.Information = $"{result.Autoclave.Name} is not Active";

        LastScanResult = result;
        return;
      }
      if (result.Autoclave.OutOfService)
      {
        result.Status = ScanStatusEnum.Failed;
        result.Information = $"{result.Autoclave.Name} is Out Of Service";

        LastScanResult = result;
        return;
      }

      // Clearing the code goes through the ScannedCode setter, so it passes the modifier too; if
      // that triggers auto-enter, the blank code makes the scan return early.
      ScannedCode = string.Empty;
      _autoclaveLoadUnloadService.LoadUnloadAutoclave(result.Autoclave);
    }

    private void LoadUnloadAutoclaveTrolley(ScanAutoclaveResultDTO result)
    {
      // Trolleys are checked only for being active; there is no out-of-service check here.
      if (!result.AutoclaveTrolley.IsActive)
      {
        result.Status = ScanStatusEnum.Failed;
        result.Information = $"{result.AutoclaveTrolley.Name} is not Active";

        LastScanResult = result;
        return;
      }

      ScannedCode = string.Empty;
      _autoclaveTrolleyLoadUnloadService.LoadUnloadAutoclaveTrolley(result.AutoclaveTrolley);
    }

    private void EndScanProcess()
    {
      ScannedCodeValidated.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification());
      IsScanFocused = true;
    }

    private void OnFailedScan(ScanAutoclaveResultDTO result)
    {
      // The large notification and its extra failure sound appear only when this setting is true;
      // otherwise the failure is shown through LastScanResult alone.
      if (SettingService.GetBooleanSetting(SettingEnum.AutoclaveLargeNotificationOnFailedScanRule))
      {
        SoundPlayerService.PlaySound("Failure.wav");
        var data = new Infrastructure.Interactivity.LargeNotificationData
        {
          Title = "SCAN FAILED",
          Content = result.Information
        };
        RaiseLargeNotificationView(data);
      }
    }

    private void RaiseLargeNotificationView(Infrastructure.Interactivity.LargeNotificationData data)
    {
      // The data is copied into a fresh object, and closing the notification ends the scan process
      // again, which refocuses the scan box.
      _largeNotificationView.Raise(new Confirmation()
      {
        Content = new Infrastructure.Interactivity.LargeNotificationData()
        {
          Title = data.Title,
          Content = data.Content,
          AdditionalInfo = data.AdditionalInfo
        }
      }
      , confirmation =>
      {
        EndScanProcess();
      }
      );
    }

    protected override void OnViewGotFocus()
    {
      base.OnViewGotFocus();
      // Getting focus back or navigating to the view always puts focus on the scan box so the next
      // scan can be entered.
      IsScanFocused = true;
    }

    public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, System.Action callback)
    {
      base.OnNavigatedToView(navigationContext, callback);
      IsScanFocused = true;
    }

    public IInteractionRequest LargeNotificationView => _largeNotificationView;
  }
}
