/*
 * Runs the login screen. It builds a LoginCredentialsDTO, sends it to the server as an
 * AttemptLoginRequest and judges the LoginModulesDTO that comes back. Model and Response are
 * created fresh on each navigation, and the Username and Password properties read and write
 * through to Model. If every check in IsAuthorised passes, the user is logged in and may be warned
 * of a password expiring soon. Otherwise exactly one reason is reported, and version mismatch is
 * checked first. Password-change and database-update events are listened to only while the view is
 * active.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Text;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Configuration;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 [RegionMemberLifetime( KeepAlive = false )]
 [Export( typeof( ILoginViewModel ) )]
 public class LoginViewModel : AuthoriseViewModel<LoginCredentialsDTO, LoginModulesDTO>, ILoginViewModel
 {
  private bool _isUsernameFocused;
  private bool _isPasswordFocused;

  [ImportingConstructorAttribute]
  public LoginViewModel()
  {
   Validator = new LoginCredentialsValidator();
  }

  /// <summary>
  /// Reads and writes Model directly, so it depends on OnNavigateToView having created Model first.
  /// </summary>
  public string Username
  {
   get
   {
    return Model.Username;
   }
   set
   {
    if( Model.Username != value )
    {
     Model.Username = value;
     RaisePropertyChanged( () => Username );
    }
   }
  }

  public bool IsUsernameFocused
  {
   get
   {
    return _isUsernameFocused;
   }
   set
   {
    if( _isUsernameFocused != value )
    {
     _isUsernameFocused = value;
     RaisePropertyChanged( () => IsUsernameFocused );
    }
   }
  }

  public string Password
  {
   get
   {
    return Model.Password;
   }
   set
   {
    if( Model.Password != value )
    {
     Model.Password = value;
     RaisePropertyChanged( () => Password );
    }
   }
  }

  public bool IsPasswordFocused
  {
   get
   {
    return _isPasswordFocused;
   }
   set
   {
    if( _isPasswordFocused != value )
    {
     _isPasswordFocused = value;
     RaisePropertyChanged( () => IsPasswordFocused );
    }
   }
  }

  protected override void OnNavigateToView()
  {
   Title = "Enter Login Details";

   // The executing assembly's version is sent with the credentials, and the server compares it to
   // produce IsAssemblyVersionMatch.
   Model = new LoginCredentialsDTO() { ClientVersion = Assembly.GetExecutingAssembly().GetName().Version };

   Response = new LoginModulesDTO();

   IsUsernameFocused = true;
  }

  /// <summary>
  /// After a forced password change, the new password replaces the old one in Model and Save is
  /// called again with the updated credentials.
  /// </summary>
  private void OnPasswordChanged(ChangePasswordDTO newPassword)
  {
   Model.Password = newPassword.NewPassword;
   Save();
  }

  protected override void OnViewActivated()
  {
   base.OnViewActivated();
   // Subscriptions are paired with the unsubscriptions in OnViewDeactivated, so these handlers
   // only act while this view is active.
   EventAggregator.GetEvent<CompositePresentationEvent<ChangePasswordDTO>>().Subscribe(OnPasswordChanged);
   EventAggregator.GetEvent<LogInDatabaseUpdateEvent>().Subscribe(DatabaseUpdateRequest);
  }

  protected override void OnViewDeactivated()
  {
   base.OnViewDeactivated();
   EventAggregator.GetEvent<CompositePresentationEvent<ChangePasswordDTO>>().Unsubscribe(OnPasswordChanged);
   EventAggregator.GetEvent<LogInDatabaseUpdateEvent>().Unsubscribe(DatabaseUpdateRequest);
  }

  /// <summary>
  /// onSaved is invoked only when IsSuccess is true. A failed request never calls it.
  /// </summary>
  protected override void DispatchSaveRequest( Action<LoginModulesDTO> onSaved )
  {
   DataService.DispatchRequest<AttemptLoginRequest, AttemptLoginResponse>(
    new AttemptLoginRequest() { Credentials = Model },
    delegate( AttemptLoginResponse response )
    {
     if( response.IsSuccess )
     {
      onSaved( response.Entity );
     }
    } );
  }

  private void DatabaseUpdateRequest(bool updateDatabase)
  {
   if(updateDatabase)
   {
    // The current credentials are passed as the navigation parameter to the database update popup.
    NavigateToView("PopupRegion", "DatabaseUpdateView", null, Model);
   }
  }

  /// <summary>
  /// Every flag must be favourable, and a null Response is never authorised.
  /// </summary>
  protected override bool IsAuthorised
  {
   get
   {
    return  Response != null
             && Response.IsLoginPasswordValid
              && Response.IsActive
               && Response.IsWorkstationValid
                && Response.IsAssemblyVersionMatch
                 && !Response.IsPasswordExpired
                  && !Response.IsPasswordOutsideCritera;
   }
  }

  /// <summary>
  /// Login completes first. The expiry warning is then only offered as an optional password change.
  /// </summary>
  protected override void OnAuthorisationAccepted()
  {
   AuthorizationService.OnLoggedIn( Response );

        if( Response.IsPasswordExpirySoon )
        {
            RaiseConfirmInteractionRequest(
       "Password Expiry Approaching",
       "The Password for " + Response.FullName + " will expire in " + Response.PasswordExpiryDays + " days.",
       "Change Password",
       "Continue",
       delegate( bool confirmed )
       {
        if( confirmed )
        {
         NavigateToView( "PopupRegion", "ChangePasswordView" );
        }
       } );
        }
   }

  /// <summary>
  /// Checks run in a fixed order: version, workstation licence, expired password, password
  /// criteria, then a generic error. Only the first failing reason is shown.
  /// </summary>
  protected override void OnAuthorisationRejected()
  {
   StringBuilder message = new StringBuilder();

   if( !Response.IsAssemblyVersionMatch )
   {
    var setting = ConfigurationManager.AppSettings["ApplicationVersion"];
    var serviceVersion = string.Empty;
    var clientVersion = string.Empty;
    // When the ApplicationVersion setting exists, only the build numbers are compared in the
    // message. Otherwise versions show as Major.Minor.Build with the build padded to three digits,
    // so 2.1.7 appears as "2.1.007".
    if (setting != null)
    {
     serviceVersion = Response.ServerVersion.Build.ToString();
     clientVersion = Model.ClientVersion.Build.ToString();
    }
    else
    {
     serviceVersion = string.Format("{0}.{1}.{2:000}", Response.ServerVersion.Major,
       Response.ServerVersion.Minor, Response.ServerVersion.Build);
     clientVersion = string.Format("{0}.{1}.{2:000}", Model.ClientVersion.Major, Model.ClientVersion.Minor,
       Model.ClientVersion.Build);
    }

    message.AppendFormat("The application versions do not match{0}{0}Client: {1}{0}Service: {2}{0}{0}Please contact Examplesoft helpdesk.",
     Environment.NewLine, clientVersion, serviceVersion);

    RaiseNotificationRequest( "Login Error", message.ToString() );
   }    
   else if( !Response.IsWorkstationValid )
   {
    message.AppendFormat( "This workstation is not licensed for the application.{0}{0}Select if you wish to swap the license from{0}a previous workstation.{0}Otherwise, please contact Examplesoft helpdesk.{0}",
     Environment.NewLine );

    RaiseConfirmInteractionRequest(
     "Login Error",
     message.ToString(),
     "Swap License",
     "Cancel",
     delegate( bool confirmed )
     {
      if( confirmed )
      {
       NavigateToView( "PopupRegion", "WorkstationLicenseSwapView" );
      }
     } );
   }
   else if( Response.IsPasswordExpired )
   {
    // OnAttemptLogIn is called with the response before the user is sent to change the password;
    // the criteria branch below does the same.
    AuthorizationService.OnAttemptLogIn(Response);
    message.AppendFormat( "The Password for {1} has expired.{0}{0}You will now be prompted to change this to a new password.",
     Environment.NewLine, Response.FullName );

    RaiseNotificationRequest( "Password Expired",
     message.ToString(),
     delegate
     {
      NavigateToView( "PopupRegion", "ChangePasswordView" );
     } );
   }
   else if( Response.IsPasswordOutsideCritera )
   {
    AuthorizationService.OnAttemptLogIn(Response);
    message.AppendFormat( "The Password for {1} does not meet the password critria for this application.{0}{0}You will now be prompted to change this to a new password.",
     Environment.NewLine, Response.FullName );

    RaiseNotificationRequest( "Password Outside Valid Criteria",
     message.ToString(),
     delegate
     {
      NavigateToView( "PopupRegion", "ChangePasswordView" );
     } );
   }
   else
   {
    // Reached when no specific flag explains the rejection. Focus returns to the username field
    // for another attempt.
    RaiseNotificationRequest( "Login Error",
     "An error occurred during the Login process.",
     delegate
     {
      IsUsernameFocused = true;
     } );
   }
  }

    }
}
