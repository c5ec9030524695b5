/*
 * Drives the status view that shows who is logged in, which operator last acted, the active
 * module's message and any broadcast message. Application events update these texts. When a module
 * loads, a 15-second timer starts, and it stops again when the module unloads. On each tick,
 * RefreshProcess asks IAuthorisationDataService for a ModuleRefreshDTO. That reply sets the module
 * text, clears client caches whose version numbers have changed, and toggles the broadcast banner.
 * AllowModuleTicker and the switch-module command both depend on AuthorizationService state, so
 * each handler that changes that state raises their notifications explicitly.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Authorisation.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 [RegionMemberLifetime( KeepAlive = false )]
 [Export( typeof( ILoginInfoViewModel ) )]
 public class LoginInfoViewModel : NavigationAwareViewModel, ILoginInfoViewModel
 {
  private DelegateCommand                    _switchUserCommand;
  private DelegateCommand                    _switchModuleCommand;

  /// <summary>
  /// Created on each navigation to this view, but only run between a module load and the next
  /// unload.
  /// </summary>
  private TimerInstance                      _refreshTimer;

  private string                             _loginInfo;
  private string                             _operatorInfo;
  private string                             _moduleInfo;
  private string                             _broadcastMessage;

  private readonly IAuthorisationDataService _authorisationDataService;

  [ImportingConstructorAttribute]
  public LoginInfoViewModel( IAuthorisationDataService authorisationDataService )
  {
   _loginInfo  = "Not Logged In";
   _operatorInfo = "No operator process active";
   _moduleInfo = "Main Menu";

   _switchUserCommand   = new DelegateCommand( SwitchUser, CanSwitchUser );
   _switchModuleCommand = new DelegateCommand( SwitchModule, CanSwitchModule );

   _authorisationDataService = authorisationDataService;

  }

  public override void OnNavigatedToView( NavigationContext navigationContext, Action callback )
  {
   // The timer runs every 15000 ms. It is not started here; OnModuleLoaded starts it, so no
   // refresh polling happens on the main menu.
   _refreshTimer = TimerService.Create( 15000, RefreshProcess );

   EventAggregator.GetEvent<LoggedInEvent>().Subscribe( ( e ) => OnLoggedIn( e ) );
   EventAggregator.GetEvent<LoggedOutEvent>().Subscribe( ( e ) => OnLoggedOut() );
   EventAggregator.GetEvent<OperatorProcessStartedEvent>().Subscribe( ( e ) => OnOperatorProcessStarted( e ) );
   EventAggregator.GetEvent<OperatorProcessCompleteEvent>().Subscribe( ( e ) => OnOperatorProcessComplete() );
   EventAggregator.GetEvent<ModuleLoadedEvent>().Subscribe( ( e ) => OnModuleLoaded( e ) );
   EventAggregator.GetEvent<ModuleUnloadedEvent>().Subscribe( ( e ) => OnModuleUnloaded() );
   EventAggregator.GetEvent<BusyChangedEvent>().Subscribe( ( e ) => OnBusyChanged() );

   base.OnNavigatedToView( navigationContext, callback );
  }

  public ICommand SwitchUserCommand
  {
   get
   {
    return _switchUserCommand;
   }
  }

  public void SwitchUser()
  {
   AuthorizationService.OnSwitchUser();
  }

  public bool CanSwitchUser()
  {
   return true;
  }

  /// <summary>
  /// The switch-module command's availability depends on AuthorizationService.IsModuleLoaded, so it
  /// is re-queried on every login and logout.
  /// </summary>
  private void OnLoggedIn( LoginModulesDTO login )
  {
   LoginInfo = "Logged in as: " + login.FullName;

   _switchModuleCommand.RaiseCanExecuteChanged();

   CheckBroadcastMessage( login.BroadcastMessage );
  }

  private void OnLoggedOut()
  {
   LoginInfo = "Not Logged In";

   _switchModuleCommand.RaiseCanExecuteChanged();

   // Passes false to OnExitApplication whenever a logout event is seen.
   AuthorizationService.OnExitApplication( false );
  }

  public ICommand SwitchModuleCommand
  {
   get
   {
    return _switchModuleCommand;
   }
  }

  public void SwitchModule()
  {
   AuthorizationService.OnSwitchModule();
  }

  public bool CanSwitchModule()
  {
   return AuthorizationService.IsModuleLoaded;
  }

  /// <summary>
  /// Scan modules show no module message, so no server refresh is needed on load. Every other
  /// module fetches its message immediately rather than waiting 15 seconds for the first timer
  /// tick.
  /// </summary>
  private void OnModuleLoaded( ModuleEnum module )
  {
   switch( module )
   {
    case ModuleEnum.AppEmptyModule:
    case ModuleEnum.AppAuthoriseModule:
    case ModuleEnum.SingleScan:
    case ModuleEnum.ManualScan:
    case ModuleEnum.BookOutScan:
    case ModuleEnum.QualityControlScan:
    case ModuleEnum.ReleaseScan:
    case ModuleEnum.CssdScan:
     ModuleInfo = string.Empty;
     break;
    default:
     RefreshProcess();
     break;
   }

   _switchModuleCommand.RaiseCanExecuteChanged();

   // The ModuleInfo setter does not notify AllowModuleTicker, so it is raised here after
   // ModuleInfo may have changed.
   RaisePropertyChanged( () => AllowModuleTicker );

   _refreshTimer.Start();
  }

  private void OnModuleUnloaded()
  {
   ModuleInfo = "Main Menu";

   _switchModuleCommand.RaiseCanExecuteChanged();

   RaisePropertyChanged( () => AllowModuleTicker );

   _refreshTimer.Stop();
  }

  /// <summary>
  /// The reply arrives through the callback and may be null. A null reply falls back to
  /// DefaultMessage and skips the cache and broadcast checks.
  /// </summary>
  private void RefreshProcess()
  {
   _authorisationDataService.GetModuleRefresh( delegate( ModuleRefreshDTO dto )
   {
    if( dto != null && dto.ModuleMessage != null && !string.IsNullOrEmpty( dto.ModuleMessage.Message ) )
    {
     // For example, a description of "Theatre" and a message of "Stock low" display as "Theatre
     // Module Message: Stock low".
     ModuleInfo = AuthorizationService.ActiveModuleDescription + " Module Message: " + dto.ModuleMessage.Message;

     // Only ReleaseScan needs an explicit ticker notification here; for other modules
     // AllowModuleTicker is refreshed on load and unload.
     if (AuthorizationService.ActiveModule.HasValue
       && (AuthorizationService.ActiveModule.Value == ModuleEnum.ReleaseScan))
     {
      RaisePropertyChanged(() => AllowModuleTicker);
     }
    }
    else
    {
     DefaultMessage();
    }

    if( dto != null )
    {
     CheckCacheVersion( dto );
     CheckBroadcastMessage( dto.BroadcastMessage );
    }
   } );
  }

  /// <summary>
  /// Picks the text shown when the server has no message. Having no active module, or a scan
  /// module, gives an empty string, which turns the ticker off. QC modules and any unlisted module
  /// fall through to the "No current active message" text.
  /// </summary>
  private void DefaultMessage()
  {
   switch( AuthorizationService.ActiveModule )
   {
    case null:
     ModuleInfo = "";
     return;
    case ModuleEnum.QcCheckScan:
    case ModuleEnum.QualityControlScan:
     break;
    case ModuleEnum.SingleScan:
    case ModuleEnum.ManualScan:
    case ModuleEnum.BookOutScan:
    case ModuleEnum.AppAuthoriseModule:
    case ModuleEnum.AppEmptyModule:
    case ModuleEnum.CssdScan:
     ModuleInfo = "";
     return;
    case ModuleEnum.ReleaseScan:
     ModuleInfo = string.Empty;
     RaisePropertyChanged(() => AllowModuleTicker);
     return;
    default:
     break;
   }

   ModuleInfo = AuthorizationService.ActiveModuleDescription + " Module Message: No current active message";
  }

  /// <summary>
  /// Each changed version invalidates its named client cache once. Storing the new version stops
  /// the same change from invalidating the cache again on the next tick.
  /// </summary>
  private void CheckCacheVersion( ModuleRefreshDTO dto )
  {
   if( dto.CacheSettingVersion != AuthorizationService.CacheSettingVersion )
   {
    DataService.Invalidate( "SiteSettingsClient" );
    AuthorizationService.CacheSettingVersion = dto.CacheSettingVersion;
   }

   if( dto.CacheLookupVersion != AuthorizationService.CacheLookupVersion )
   {
    DataService.Invalidate( "LookupsClient" );
    AuthorizationService.CacheLookupVersion = dto.CacheLookupVersion;
   }
  }

  /// <summary>
  /// The banner is set only while it is empty and cleared otherwise, so repeated calls alternate.
  /// For example, if "X" arrives on three ticks in a row, the banner becomes X, then null, then X.
  /// </summary>
  private void CheckBroadcastMessage( string message )
  {
   if(string.IsNullOrEmpty(BroadcastMessage))
   {
    this.BroadcastMessage = message;
   }
   else
   {
    this.BroadcastMessage = null;
   }
  }

  private void OnOperatorProcessStarted( OperatorPermissionsDTO oper )
  {
   OperatorInfo = "Last operation performed by: " + oper.FullName;
  }

  private void OnOperatorProcessComplete()
  {
   OperatorInfo = "No operator process active";
  }

  private void OnBusyChanged()
  {
   RaisePropertyChanged( () => IsBusy );
  }

  public string LoginInfo
  {
   get
   {
    return _loginInfo;
   }
   set
   {
    if( _loginInfo != value )
    {
     _loginInfo = value;
     RaisePropertyChanged( () => LoginInfo );
    }
   }
  }

  public string OperatorInfo
  {
   get
   {
    return _operatorInfo;
   }
   set
   {
    if( _operatorInfo != value )
    {
     _operatorInfo = value;
     RaisePropertyChanged( () => OperatorInfo );
    }
   }
  }

  public string ModuleInfo
  {
   get
   {
    return _moduleInfo;
   }
   set
   {
    if( _moduleInfo != value )
    {
     _moduleInfo = value;
     RaisePropertyChanged( () => ModuleInfo );
    }
   }
  }

  public string BroadcastMessage
  {
   get
   {
    return _broadcastMessage;
   }
   set
   {
    if (_broadcastMessage != value)
    {
     _broadcastMessage = value;
     RaisePropertyChanged(() => BroadcastMessage);
     // IsBroadcastMessage is derived from this field, so it is notified alongside it.
     RaisePropertyChanged(() => IsBroadcastMessage);
    }
   }
  }

  public bool IsBroadcastMessage
  {
   get
   {
    return !string.IsNullOrEmpty(_broadcastMessage) ? true : false;
   }
  }

  /// <summary>
  /// True only while a module is loaded and ModuleInfo is non-empty, so blank module texts hide the
  /// ticker.
  /// </summary>
  public bool AllowModuleTicker
  {
   get
   {
    return AuthorizationService.IsModuleLoaded && !string.IsNullOrEmpty( _moduleInfo );
   }
  }

  public bool IsBusy
  {
   get
   {
    return AuthorizationService.IsBusy;
   }
  }

 }
}
