/*
 * Validates an update request for system settings, in which most settings arrive as entries in the
 * SystemSettings list, each keyed by a SystemSettingEnum value. Every rule lives in one named rule
 * set, so the rules run only when a caller asks for that rule set by name. Each setting rule is
 * wrapped in a When that first checks whether the entry is present, so a partial update is checked
 * only for the settings it carries. Each lookup uses FirstOrDefault, so if the same key appears
 * twice, only the first entry is checked. The injected trolley site validator is the only outside
 * dependency, used for the multi-site setting.
 */
using System.Linq;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Sealed validator for SystemSettingUpdateDTO; all of its rules are registered once, in the
    /// constructor.
    /// </summary>
    public sealed class SystemSettingUpdateValidator : AbstractValidator<SystemSettingUpdateDTO>
    {
        /// <summary>
        /// The trolley site validator is attached as a property validator to the BoolValue of the
        /// EnableMultiSiteTrolley entry. It runs only when that entry exists and its BoolValue is
        /// false, so switching the setting off is where trolleys away from their owner site are
        /// checked.
        /// </summary>
        public SystemSettingUpdateValidator(ITrolleySiteValidator trolleySiteValidator)
        {
            // The rule set name is the string form of ValidationLevel.Basic. Callers must pass
            // that same string when they select rule sets, or none of these rules run.
            RuleSet(
                ValidationLevel.Basic.ToString(),
                () =>
                {
                    // These three flags are top-level DTO properties rather than list entries, so
                    // they are checked on every validation with no presence guard.
                    RuleFor(s => s.HasImplantFunction).NotNull();
                    RuleFor(s => s.HasSetChecking).NotNull();
                    RuleFor(s => s.HasMachineProgramFunction).NotNull();

                    //Password Max Length and Password Min Length (Max Must Be Greater Than Min)
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumLength) && s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMinimumLength) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumLength).NumberValue.HasValue && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMinimumLength).NumberValue.HasValue, () =>
                    {
                        // The guard above confirms that both entries exist and both NumberValues
                        // are non-null, so .Value cannot throw here. GreaterThan is strict: max 20
                        // with min 8 passes, but max 8 with min 8 fails.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumLength).NumberValue.Value).GreaterThan(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMinimumLength).NumberValue.Value).WithMessage("Password Maximum Length Must Be Greater Than Minimum Length");
                    });

                    //Password Minimum Length (Min 5 Max 998)
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMinimumLength), () =>
                    {
                        // NotNull reports a missing number with the library's default message,
                        // because WithMessage attaches only to the range check just before it.
                        // Taken with the maximum rule, the tightest accepted pair is min 5 and max
                        // 6, and the widest is min 998 and max 999.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMinimumLength).NumberValue).NotNull().InclusiveBetween(5, 998).WithMessage("Password Minimum Length Must Be Between 5 and 998");
                    });

                    //Password Maximum Length (Min 6 Max 999)
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumLength), () =>
                    {
                        // The range starts at 6, one above the minimum's floor, so the strict
                        // max-greater-than-min rule can still be met at the lowest values.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumLength).NumberValue).NotNull().InclusiveBetween(6, 999).WithMessage("Password Maximum Length Must Be Between 6 and 999");
                    });

                    //Password History (Min 0 Max 24)
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordHistory), () =>
                    {
                        // Zero is accepted, and so is 24, because InclusiveBetween includes both
                        // bounds.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordHistory).NumberValue).NotNull().InclusiveBetween(0, 24).WithMessage("Password History Must Be Between 0 and 24");
                    });

                    //Password Expiration (Min 0 Max 999)
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumAge), () =>
                    {
                        // Zero is inside the accepted range; 1000 or any negative value fails.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.LoginPasswordMaximumAge).NumberValue).NotNull().InclusiveBetween(0, 999).WithMessage("Password Maximum Age Must Be Between 0 and 999");
                    });

                    //Email Password
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword) && !string.IsNullOrWhiteSpace(s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword).Value), () =>
                    {
                        // This rule applies only when the email password entry has non-whitespace
                        // text. The DTO's ConfirmPassword must then equal that text exactly, using
                        // default string equality, so a difference in case fails. The custom
                        // message belongs to the Equal check; a null or empty confirmation gets
                        // the default messages.
                        RuleFor(s => s.ConfirmPassword).NotNull().NotEmpty().Equal(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword).Value).WithMessage("Email Confirm password does not match the password");
                    });

                    //Disabling multi site when there are trolleys not at owner site
                    RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EnableMultiSiteTrolley).BoolValue).SetValidator(trolleySiteValidator).WithMessage("There are trolleys that are not located at their owner site").When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EnableMultiSiteTrolley) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EnableMultiSiteTrolley).BoolValue == false);

                    //Email Notification Must Be Set
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailNotification), () =>
                    {
                        // Runs whenever the EmailNotification entry is present, whatever host is
                        // chosen.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailNotification).BoolValue).NotNull().WithMessage("Email Notification Mist Be Set");
                    });

                    //If Email Notification is true and Email Host is local host
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailNotification) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailNotification).BoolValue == true && s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailHost) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailHost).Value == EmailHostEnum.LocalHost.ToString(), () =>
                    {
                        //if local host from-user must be set
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailFromUserName), () =>
                        {
                            // Inner When blocks add to the outer condition. They fire only when
                            // notification is true and the EmailHost entry's Value equals the
                            // LocalHost enum name exactly, as a case-sensitive string. Any other
                            // text in the host entry skips the whole block.
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailFromUserName).Value).NotNull().NotEmpty().WithMessage("Email From User Must Be Set");
                        });

                        // A host name is required only in this LocalHost branch; the SendGrid
                        // branch below has no host name rule.
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailHostName), () =>
                        {
                            //if local host host Name must be set
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailHostName).Value).NotNull().NotEmpty().WithMessage("Email Host Name Must Be Set");
                        });

                        // The user name is required only when the EmailUseDefaultCredentials entry
                        // is present with BoolValue false. If that entry is absent from the
                        // update, an empty user name is not rejected.
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUserName) && s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUseDefaultCredentials) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUseDefaultCredentials).BoolValue == false, () =>
                        {
                            //if local host host not using default credentials user name must be set
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserName).Value).NotNull().NotEmpty().WithMessage("Email User Name Must Be Set");
                        });

                        // ExpectPassword on the DTO gates this rule; when it is false, an empty
                        // password value passes.
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword) && s.ExpectPassword, () =>
                        {
                            //if local host host password is expected it must be set
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword).Value).NotNull().NotEmpty().WithMessage("Email Password Must Be Set");
                        });
                    });

                    //If Email Notification is true and Email Host is SendGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailNotification) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailNotification).BoolValue == true && s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailHost) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailHost).Value == EmailHostEnum.SendGrid.ToString(), () =>
                    {
                        //if SendGrid from-user must be set
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailFromUserName), () =>
                        {
                            // Same from-user requirement as the LocalHost branch, applied when the
                            // host value equals the SendGrid enum name.
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailFromUserName).Value).NotNull().NotEmpty().WithMessage("Email From User Must Be Set");
                        });

                        // As with LocalHost, this needs both the user name entry and a
                        // default-credentials entry set to false before the user name is checked.
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUserName) && s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUseDefaultCredentials) && s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUseDefaultCredentials).BoolValue == false, () =>
                        {
                            //if SendGrid host not using default credentials user name must be set
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserName).Value).NotNull().NotEmpty().WithMessage("Email User Name Must Be Set");
                        });

                        // Password presence is again controlled by ExpectPassword; the separate
                        // confirmation rule above still applies whenever the password has text.
                        When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword) && s.ExpectPassword, () =>
                        {
                            //if SendGrid host password is expected it must be set
                            RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.EmailUserPassword).Value).NotNull().NotEmpty().WithMessage("Email Password Must Be Set");
                        });
                    });
                    
                    //message must not exceed 250 characters in length.
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.BroadcastMessage), () =>
                    {
                        // Both length bounds are inclusive: 250 characters passes and 251 fails.
                        // There is no NotNull here, so only the length is checked.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.BroadcastMessage).Value).Length(0, 250).WithMessage("Broadcast Message Must Be Between 0 and 250 characters");
                    });

                    //WashAreaPriorityGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.WashAreaPriorityGridRefreshRate), () =>
                    {
                        // This refresh rate and the ones below carry no WithMessage, so failures
                        // use the library's default messages. The bounds are inclusive: 10 and
                        // 9999 pass, 9 fails.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.WashAreaPriorityGridRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //IAPPriorityGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.IAPPriorityGridRefreshRate), () =>
                    {
                        // Uses the same 10 to 9999 bounds as the other priority grid rates.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.IAPPriorityGridRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //AutoclavePriorityGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.AutoclavePriorityGridRefreshRate), () =>
                    {
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.AutoclavePriorityGridRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //DespatchPriorityGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.DespatchPriorityGridRefreshRate), () =>
                    {
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.DespatchPriorityGridRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //SLAGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.SLAGridRefreshRate), () =>
                    {
                        // The SLA grid has the highest floor of all the rates: 299 fails and 300
                        // passes.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.SLAGridRefreshRate).NumberValue).NotNull().InclusiveBetween(300, 9999);
                    });
                    //SLAStatus
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.SLAStatusRefreshRate), () =>
                    {
                        // The SLA status floor is 30, between the grid floors of 10 and 60.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.SLAStatusRefreshRate).NumberValue).NotNull().InclusiveBetween(30, 9999);
                    });
                    //WashAreaView
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.WashAreaViewRefreshRate), () =>
                    {
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.WashAreaViewRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //AutoclaveView
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.AutoclaveAreaViewRefreshRate), () =>
                    {
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.AutoclaveAreaViewRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //TransferGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.TransferGridRefreshRate), () =>
                    {
                        // The transfer grid floor is 60, so 59 fails.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.TransferGridRefreshRate).NumberValue).NotNull().InclusiveBetween(60, 9999);
                    });
                    //TransportGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.TransportGridRefreshRateSeconds), () =>
                    {
                        // This key's name ends in Seconds, but the rule is the same 60 to 9999
                        // check as the other grids with a floor of 60.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.TransportGridRefreshRateSeconds).NumberValue).NotNull().InclusiveBetween(60, 9999);
                    });
                    //BookingGrid
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.BookingGridRefreshRate), () =>
                    {
                        // The booking grid shares the 60 floor used for transfer and transport.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.BookingGridRefreshRate).NumberValue).NotNull().InclusiveBetween(60, 9999);
                    });
                    //StorageCabinetArea
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.StorageCabinetAreaViewRefreshRate), () =>
                    {
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.StorageCabinetAreaViewRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                    //StorageCabinetAreaPriorityGridRefreshRate
                    When(s => s.SystemSettings.Exists(x => x.SystemSetting == SystemSettingEnum.StorageCabinetAreaPriorityGridRefreshRate), () =>
                    {
                        // The last rule in the rule set; like the storage cabinet view rate, it
                        // accepts 10 to 9999 and rejects a missing number through NotNull.
                        RuleFor(s => s.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.StorageCabinetAreaPriorityGridRefreshRate).NumberValue).NotNull().InclusiveBetween(10, 9999);
                    });
                });
        }
    }
}
