/*
 * Tests the core validators for contacts, external services, credentials, operators, permissions,
 * roles, quick entries, scan modifiers, site locations, workstations, system settings and site
 * settings. Each test runs a validator through Run.All and asserts the failing property names or
 * messages. Where a validator takes injected checks, CoreCheck supplies them, with Pass or Fail
 * forcing the outcome. Sys and SystemUpdate build system-setting updates from one enum member and
 * an optional number, flag or text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class CoreValidationTests
	{
		/// <summary>
		/// Implements every core custom-check interface, so the same predicate-driven instance can
		/// fill any constructor slot.
		/// </summary>
		private sealed class CoreCheck : Check, IEmailFormatValidator, IEmailWhitelistValidator,
			IExternalServiceNameValidator, IExternalServiceIdentifierCodeValidator, IOperatorUsernameValidator,
			IOperatorPackerRefValidator, IRoleDescriptionValidator, IScanValueModifierDuplicateValidator,
			ISiteLocationDescriptionValidator, ISiteLocationShortCodeValidator, ITrolleySiteValidator
		{
			public CoreCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static CoreCheck Pass() => new CoreCheck(v => true);
		private static CoreCheck Fail() => new CoreCheck(v => false);

		[Fact]
		public void Contact_fields_are_optional_but_limited()
		{
			var v = new ContactValidator();
			// An empty contact passes, so every contact field is optional unless another flag
			// demands it.
			Run.All(v, new ContactFullDTO()).Passes();

			// Each string is long enough to be rejected, for example 101 characters for
			// ContactName and 51 for Address, and all nine properties are expected to fail
			// together.
			var result = Run.All(v, new ContactFullDTO
			{
				ContactName = new string('c', 101), Address = new string('a', 51), Town = new string('t', 26),
				County = new string('c', 26), Country = new string('c', 101), Telephone = new string('1', 21),
				Mobile = new string('1', 21), Fax = new string('1', 21), Website = new string('w', 101),
			});
			result.Fails("ContactName", "Address", "Town", "County", "Country", "Telephone", "Mobile", "Fax", "Website");
		}

		[Fact]
		public void Contact_postcode_must_be_a_UK_postcode()
		{
			var v = new ContactValidator();
			Run.All(v, new ContactFullDTO { Postcode = "SW1A 1AA" }).Passes();
			// A purely numeric value fails, and so does a valid postcode with extra trailing
			// characters, so the whole value must match the postcode form.
			Run.All(v, new ContactFullDTO { Postcode = "12345" }).Fails("Postcode");
			Run.All(v, new ContactFullDTO { Postcode = "SW1A 1AAXX" }).Fails("Postcode");
		}

		[Fact]
		public void Contact_email_is_required_only_when_mandatory_and_must_be_an_address()
		{
			var v = new ContactValidator();
			// MandatoryEmail with no address fails, and a malformed address fails even when the
			// email is not mandatory.
			Run.All(v, new ContactFullDTO { MandatoryEmail = true }).Fails("EmailAddress");
			Run.All(v, new ContactFullDTO { EmailAddress = "no address" }).Fails("EmailAddress");
			Run.All(v, new ContactFullDTO { MandatoryEmail = true, EmailAddress = "ward@hospital.nhs.uk" }).Passes();
		}

		[Fact]
		public void Contact_email_entry_is_checked_for_format_and_whitelist_when_enabled()
		{
			var settings = new Settings();
			var dto = new ContactEmailDTO { Name = "Ward", Email = "ward@hospital.nhs.uk" };
			// The constructor order is settings, format check, whitelist check. With default
			// settings a rejecting whitelist check is ignored, while a rejecting format check
			// fails Email.
			Run.All(new ContactEmailValidator(settings, Pass(), Fail()), dto).Passes();
			Run.All(new ContactEmailValidator(settings, Fail(), Pass()), dto).Fails("Email");

			// Turning on the whitelist flag makes the same rejecting whitelist check fail Email,
			// so that check counts only while the flag is true.
			settings.SystemFlags[SystemSettingEnum.EmailEnableWhitelistValidation] = true;
			Run.All(new ContactEmailValidator(settings, Pass(), Fail()), dto).Fails("Email");

			// An empty name and a 101-character email fail on length and required rules even with
			// accepting checks.
			Run.All(new ContactEmailValidator(new Settings(), Pass(), Pass()), new ContactEmailDTO { Name = "", Email = new string('e', 101) }).Fails("Name", "Email");
		}

		[Fact]
		public void External_service_needs_free_name_and_code_and_a_checklist_style()
		{
			var dto = new ExternalServiceFullDTO { Name = "Sterilog", IdentifierCode = "STL", ChecklistStyle = "A" };
			// The first injected check reports on Name and the second on IdentifierCode.
			Run.All(new ExternalServiceValidator(Pass(), Pass()), dto).Passes();
			Run.All(new ExternalServiceValidator(Fail(), Pass()), dto).Fails("Name");
			Run.All(new ExternalServiceValidator(Pass(), Fail()), dto).Fails("IdentifierCode");

			// A 51-character name, a missing identifier code and an empty checklist style each
			// fail on their own rules.
			Run.All(new ExternalServiceValidator(Pass(), Pass()), new ExternalServiceFullDTO { Name = new string('n', 51), ChecklistStyle = "" }).Fails("Name", "IdentifierCode", "ChecklistStyle");
		}

		[Fact]
		public void Credentials_need_username_and_password()
		{
			Run.All(new LoginCredentialsValidator(), new LoginCredentialsDTO { Username = new string('u', 51), Password = "" }).Fails("Username", "Password");
			Run.All(new LoginCredentialsValidator(), new LoginCredentialsDTO { Username = "admin", Password = "x" }).Passes();

			// A username of a single space fails, so whitespace alone does not satisfy the
			// required rule.
			Run.All(new OperatorScanCredentialsValidator(), new OperatorScanCredentialsDTO { Username = " " }).Fails("Username");
			Run.All(new OperatorScanCredentialsValidator(), new OperatorScanCredentialsDTO { Username = "badge1" }).Passes();
		}

		private static OperatorFullDTO Operator()
		{
			// This operator is active with a skill level of 3 and one role, which is the passing
			// baseline for the operator tests.
			return new OperatorFullDTO
			{
				Username = "jsmith", FullName = "J Smith", SkillLevel = 3, IsActive = true,
				Roles = new List<ForeignKeyItem> { new ForeignKeyItem() },
			};
		}

		[Fact]
		public void Operator_needs_names_skill_and_roles()
		{
			Run.All(new OperatorValidator(Pass(), Pass()), Operator()).Passes();

			// Skill level 6 and, below, skill level 0 both fail, while 3 passes, so the accepted
			// range excludes both ends of that pair.
			Run.All(new OperatorValidator(Pass(), Pass()), new OperatorFullDTO { IsActive = true, SkillLevel = 6, FullName = new string('f', 101) }).Fails("Username", "FullName", "SkillLevel", "Roles");

			var dto = Operator();
			dto.SkillLevel = 0;
			Run.All(new OperatorValidator(Pass(), Pass()), dto).Fails("SkillLevel");
		}

		[Fact]
		public void Inactive_operator_needs_deactivation_date_and_reason()
		{
			var dto = Operator();
			dto.IsActive = false;
			// Once inactive, the operator needs DeactivationDate and DeactivationReason; setting
			// both restores a pass.
			Run.All(new OperatorValidator(Pass(), Pass()), dto).Fails("DeactivationDate", "DeactivationReason");

			dto.DeactivationDate = DateTime.Today;
			dto.DeactivationReason = "Left";
			Run.All(new OperatorValidator(Pass(), Pass()), dto).Passes();
		}

		[Fact]
		public void Operator_username_and_packer_id_are_checked_by_client()
		{
			Run.All(new OperatorValidator(Fail(), Pass()), Operator()).Fails("Username");
			// A rejecting packer check has no effect while PackerRef is unset; after PackerRef is
			// set, the same check fails it.
			Run.All(new OperatorValidator(Pass(), Fail()), Operator()).Passes();

			var dto = Operator();
			dto.PackerRef = "P1";
			Run.All(new OperatorValidator(Pass(), Fail()), dto).Fails("PackerRef");

			dto.PackerRef = "P123";
			// Even with both checks accepting, "P123" is expected to give a PackerRef error
			// mentioning Packer ID, so a rule on the value itself applies besides the injected
			// check.
			Assert.Contains(Run.All(new OperatorValidator(Pass(), Pass()), dto).Errors, e => e.PropertyName == "PackerRef" && e.ErrorMessage.Contains("Packer ID"));
		}

		[Fact]
		public void Permission_role_and_quick_entries_are_required()
		{
			// MinimumSkillLevel 0 fails and 5 passes; a 51-character description also fails.
			Run.All(new PermissionValidator(), new PermissionFullDTO { Description = new string('d', 51), MinimumSkillLevel = 0 }).Fails("Description", "MinimumSkillLevel");
			Run.All(new PermissionValidator(), new PermissionFullDTO { Description = "Edit", MinimumSkillLevel = 5 }).Passes();

			// A role needs a description and at least one permission, and a rejecting description
			// check fails Description when the rest is valid.
			Run.All(new RoleValidator(Pass()), new RoleFullDTO { Description = "", Permissions = new List<ForeignKeyItem>() }).Fails("Description", "Permissions");
			Run.All(new RoleValidator(Fail()), new RoleFullDTO { Description = "Packer", Permissions = new List<ForeignKeyItem> { new ForeignKeyItem() } }).Fails("Description");

			// Guid.Empty counts as no selection, while a fresh Guid passes.
			Run.All(new QuickListValidator(), new QuickListDTO { SelectedValue = Guid.Empty }).Fails("SelectedValue");
			Run.All(new QuickListValidator(), new QuickListDTO { SelectedValue = Guid.NewGuid() }).Passes();
			Run.All(new QuickTextValidator(), new QuickTextDTO { QuickText = "" }).Fails("QuickText");
			Run.All(new QuickTextValidator(), new QuickTextDTO { QuickText = new string('q', 51) }).Fails("QuickText");
		}

		[Fact]
		public void Scan_value_modifier_limits_affixes_and_rejects_duplicates()
		{
			// Prefix and suffix of 11 characters fail, while an empty prefix with a one-character
			// suffix passes. The duplicate check reports against ExampleScanValue.
			Run.All(new ScanValueModifierValidator(Pass()), new ScanValueModifierFullDTO { Prefix = new string('p', 11), Suffix = new string('s', 11) }).Fails("Prefix", "Suffix");
			Run.All(new ScanValueModifierValidator(Pass()), new ScanValueModifierFullDTO { Prefix = "", Suffix = "X" }).Passes();
			Run.All(new ScanValueModifierValidator(Fail()), new ScanValueModifierFullDTO { ExampleScanValue = "]C1123" }).Fails("ExampleScanValue");
		}

		private static SiteLocationFullDTO Site()
		{
			// This site is not a loan site, so it carries the contact name, site reference and
			// unit acronym that such sites need.
			return new SiteLocationFullDTO
			{
				Description = "Main", ShortCode = "MAIN", ContactName = "Sam", GIAISiteReference = "G1", UnitAcronym = "SSD",
			};
		}

		[Fact]
		public void Site_location_needs_contact_details_unless_loan_site()
		{
			var v = new SiteLocationValidator(Pass(), Pass());
			Run.All(v, Site()).Passes();

			// A loan site passes without contact details; clearing IsLoanSite on the same object
			// makes the three contact fields fail.
			var loan = new SiteLocationFullDTO { Description = "Loan", ShortCode = "LOAN", IsLoanSite = true };
			Run.All(v, loan).Passes();

			loan.IsLoanSite = false;
			Run.All(v, loan).Fails("ContactName", "GIAISiteReference", "UnitAcronym");
		}

		[Fact]
		public void Site_location_codes_and_prefixes_are_limited()
		{
			var dto = Site();
			// A nine-character short code, an 11-character unit acronym and GIAI prefix, and a
			// 12-character GLN prefix fail. The one-character pack code prefix gives the
			// two-or-three-characters message.
			dto.ShortCode = "TOOLONG12";
			dto.UnitAcronym = new string('u', 11);
			dto.GIAIPrefix = new string('g', 11);
			dto.GLNPrefix = new string('g', 12);
			dto.PackCodePrefix = "A";
			var result = Run.All(new SiteLocationValidator(Pass(), Pass()), dto);
			result.Fails("ShortCode", "UnitAcronym", "GIAIPrefix", "GLNPrefix");
			result.Says("Item code prefix must be 2 or 3 characters when set");

			dto = Site();
			// Four characters fail as well, while an empty pack code prefix passes, so the length
			// rule applies only when a prefix is set.
			dto.PackCodePrefix = "ABCD";
			Run.All(new SiteLocationValidator(Pass(), Pass()), dto).Fails("PackCodePrefix");
			dto.PackCodePrefix = "";
			Run.All(new SiteLocationValidator(Pass(), Pass()), dto).Passes();
		}

		[Fact]
		public void Site_location_description_and_short_code_are_checked_by_client()
		{
			// The first injected check reports on Description and the second on ShortCode.
			Run.All(new SiteLocationValidator(Fail(), Pass()), Site()).Fails("Description");
			Run.All(new SiteLocationValidator(Pass(), Fail()), Site()).Fails("ShortCode");
		}

		[Fact]
		public void Workstation_device_needs_login_and_hospital_with_transfer_point()
		{
			var device = new WorkstationDeviceFullDTO { HospitalId = Guid.NewGuid() };
			// A hospital without a transfer point, and no default login, gives both messages. The
			// next cases show the pairing runs the other way too: a transfer point needs a
			// hospital.
			Run.All(new WorkstationDeviceValidator(), device).Says("Default System Login Must Be Selected", "Transfer Point Must Be Selected When Hospital Is Selected");

			device = new WorkstationDeviceFullDTO { DefaultLoginId = Guid.NewGuid(), TransferPointId = Guid.NewGuid() };
			Run.All(new WorkstationDeviceValidator(), device).Says("Hospital Must Be Selected When Transfer Point Is Selected");
			device.HospitalId = Guid.NewGuid();
			Run.All(new WorkstationDeviceValidator(), device).Passes();

			// The defaults validator applies the same login and hospital-transfer pairing, plus a
			// length limit that a 51-character phone number breaks.
			var defaults = new WorkstationDeviceDefaultsDTO { TransferPointId = Guid.NewGuid(), PhoneNumber = new string('1', 51) };
			var result = Run.All(new WorkstationDeviceDefaultsValidator(), defaults);
			result.Says("Default System Login Must Be Selected", "Hospital Must Be Selected When Transfer Point Is Selected");
			result.Fails("PhoneNumber");
			Run.All(new WorkstationDeviceDefaultsValidator(), new WorkstationDeviceDefaultsDTO { LoginId = Guid.NewGuid(), HospitalId = Guid.NewGuid() }).Says("Transfer Point Must Be Selected When Hospital Is Selected");
		}

		[Fact]
		public void Workstation_values_are_in_range()
		{
			var v = new WorkstationValidator();
			// An empty workstation passes, so these range rules only apply to values that are set.
			Run.All(v, new WorkstationFullDTO()).Passes();
			// SLATarget 101 fails, and SLATimeline 0 gives the one-hour minimum message.
			var result = Run.All(v, new WorkstationFullDTO { SLATarget = 101, SLATimeline = 0, Nickname = new string('n', 101) });
			result.Fails("SLATarget");
			result.Says("Display timeline minimum is 1 hour");
			result.Fails("Nickname");

			Run.All(new WorkstationLicenseSwapValidator(), new WorkstationLicenseSwapDTO { OldWorkstation = "" }).Fails("OldWorkstation", "AuthOperator");
		}

		private static SystemSettingEditDTO Sys(SystemSettingEnum setting, int? number = null, bool? flag = null, string value = null)
		{
			return new SystemSettingEditDTO { SystemSetting = setting, NumberValue = number, BoolValue = flag, Value = value };
		}

		private static SystemSettingUpdateDTO SystemUpdate(params SystemSettingEditDTO[] settings)
		{
			return new SystemSettingUpdateDTO { SystemSettings = new List<SystemSettingEditDTO>(settings) };
		}

		[Fact]
		public void Password_lengths_are_in_range_and_maximum_above_minimum()
		{
			// Minimum 8 with maximum 20 passes, while 20 with 20 fails, so the maximum must be
			// strictly greater than the minimum.
			var v = new SystemSettingUpdateValidator(Pass());
			Run.All(v, SystemUpdate(Sys(SystemSettingEnum.LoginPasswordMinimumLength, 8), Sys(SystemSettingEnum.LoginPasswordMaximumLength, 20))).Passes();

			Run.All(v, SystemUpdate(Sys(SystemSettingEnum.LoginPasswordMinimumLength, 20), Sys(SystemSettingEnum.LoginPasswordMaximumLength, 20))).Says("Password Maximum Length Must Be Greater Than Minimum Length");

			// Each value lies just outside the range named in its message: minimum 4 against 5 to
			// 998, maximum 1000 against 6 to 999, history 25 against 0 to 24, age 1000 against 0
			// to 999.
			var result = Run.All(v, SystemUpdate(Sys(SystemSettingEnum.LoginPasswordMinimumLength, 4), Sys(SystemSettingEnum.LoginPasswordMaximumLength, 1000),
				Sys(SystemSettingEnum.LoginPasswordHistory, 25), Sys(SystemSettingEnum.LoginPasswordMaximumAge, 1000)));
			result.Says("Password Minimum Length Must Be Between 5 and 998", "Password Maximum Length Must Be Between 6 and 999", "Password History Must Be Between 0 and 24", "Password Maximum Age Must Be Between 0 and 999");

			// A minimum length with no number is invalid.
			Assert.False(Run.All(v, SystemUpdate(Sys(SystemSettingEnum.LoginPasswordMinimumLength))).IsValid);
		}

		[Fact]
		public void Email_password_must_be_confirmed()
		{
			var v = new SystemSettingUpdateValidator(Pass());
			// The password travels as the setting's text, while the confirmation is a separate
			// property on the update DTO; the test expects a match to be required.
			var dto = SystemUpdate(Sys(SystemSettingEnum.EmailUserPassword, value: "secret"));
			dto.ConfirmPassword = "other";
			Run.All(v, dto).Says("Email Confirm password does not match the password");
			dto.ConfirmPassword = "secret";
			Run.All(v, dto).Passes();
		}

		[Fact]
		public void Multi_site_trolleys_can_be_switched_off_only_when_trolleys_are_home()
		{
			const string message = "There are trolleys that are not located at their owner site";
			// The injected check decides whether switching multi-site trolleys off is allowed.
			// Switching it on passes even when the check rejects, and switching it off passes when
			// the check accepts.
			Run.All(new SystemSettingUpdateValidator(Fail()), SystemUpdate(Sys(SystemSettingEnum.EnableMultiSiteTrolley, flag: false))).Says(message);
			Run.All(new SystemSettingUpdateValidator(Fail()), SystemUpdate(Sys(SystemSettingEnum.EnableMultiSiteTrolley, flag: true))).Passes();
			Run.All(new SystemSettingUpdateValidator(Pass()), SystemUpdate(Sys(SystemSettingEnum.EnableMultiSiteTrolley, flag: false))).Passes();
		}

		[Fact]
		public void Email_notification_needs_its_host_settings()
		{
			var v = new SystemSettingUpdateValidator(Pass());
			// A notification setting with no flag value gives the must-be-set message.
			Run.All(v, SystemUpdate(Sys(SystemSettingEnum.EmailNotification))).Says("Email Notification Mist Be Set");

			// Notification is on and the host is LocalHost, with every text blank and default
			// credentials off; ExpectPassword makes the blank password count as well.
			var blanks = new[]
			{
				Sys(SystemSettingEnum.EmailNotification, flag: true), Sys(SystemSettingEnum.EmailHost, value: "LocalHost"),
				Sys(SystemSettingEnum.EmailFromUserName, value: ""), Sys(SystemSettingEnum.EmailHostName, value: ""),
				Sys(SystemSettingEnum.EmailUserName, value: ""), Sys(SystemSettingEnum.EmailUseDefaultCredentials, flag: false),
				Sys(SystemSettingEnum.EmailUserPassword, value: ""),
			};
			var dto = SystemUpdate(blanks);
			dto.ExpectPassword = true;
			Run.All(v, dto).Says("Email From User Must Be Set", "Email Host Name Must Be Set", "Email User Name Must Be Set", "Email Password Must Be Set");

			// The array entries are changed after dto is built, and the following assertions
			// expect those changes to reach the validated settings. With a host other than
			// LocalHost the host-name message disappears, while the from-user and user-name
			// messages remain.
			blanks[1].Value = "SendGrid";
			var result = Run.All(v, dto);
			result.Says("Email From User Must Be Set");
			result.SaysNot("Email Host Name Must Be Set");
			result.Says("Email User Name Must Be Set");

			// With notification off, the blanks no longer matter and the update passes.
			blanks[0].BoolValue = false;
			Run.All(v, dto).Passes();
		}

		[Fact]
		public void Broadcast_message_and_refresh_rates_are_in_range()
		{
			var v = new SystemSettingUpdateValidator(Pass());
			// A 251-character broadcast message gives the 0 to 250 message.
			Run.All(v, SystemUpdate(Sys(SystemSettingEnum.BroadcastMessage, value: new string('b', 251)))).Says("Broadcast Message Must Be Between 0 and 250 characters");

			// Each entry is the lowest accepted rate for that setting. The loop checks that this
			// value passes, that one less fails, and that 10000 fails, proving an upper bound
			// below it.
			var lowest = new Dictionary<SystemSettingEnum, int>
			{
				{ SystemSettingEnum.WashAreaPriorityGridRefreshRate, 10 }, { SystemSettingEnum.SLAGridRefreshRate, 300 },
				{ SystemSettingEnum.SLAStatusRefreshRate, 30 }, { SystemSettingEnum.TransferGridRefreshRate, 60 },
			};
			foreach (var rate in lowest)
			{
				Assert.True(Run.All(v, SystemUpdate(Sys(rate.Key, rate.Value))).IsValid, rate.Key.ToString());
				Assert.False(Run.All(v, SystemUpdate(Sys(rate.Key, rate.Value - 1))).IsValid, rate.Key.ToString());
				Assert.False(Run.All(v, SystemUpdate(Sys(rate.Key, 10000))).IsValid, rate.Key.ToString());
			}
		}

		[Fact]
		public void Site_settings_update_must_carry_every_label_and_checklist_setting()
		{
			var v = new SiteSettingsUpdateValidator();
			// Builds one setting for every SettingEnum member with no values filled in, which the
			// validator is expected to accept.
			var every = Enum.GetValues(typeof(SettingEnum)).Cast<SettingEnum>()
				.Select(code => new SettingDTO { SettingDefinition = new SettingDefinitionDTO { ReferenceCode = code } }).ToList();
			Run.All(v, new SiteSettingsUpdateDTO { Settings = every }).Passes();

			// Dropping the main-label print format setting is expected to give exactly one error,
			// so that setting is required to be present.
			every.RemoveAll(s => s.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForMainLabel);
			Assert.Single(Run.All(v, new SiteSettingsUpdateDTO { Settings = every }).Errors);
		}

		[Fact]
		public void Site_settings_update_needs_the_rating_message_text_while_the_message_is_shown()
		{
			var v = new SiteSettingsUpdateValidator();
			var every = Enum.GetValues(typeof(SettingEnum)).Cast<SettingEnum>()
				.Select(code => new SettingDTO { SettingDefinition = new SettingDefinitionDTO { ReferenceCode = code } }).ToList();
			// Dropping the rating message text still passes while ShowPost97RatingMessage has no
			// true value.
			every.RemoveAll(s => s.SettingDefinition.ReferenceCode == SettingEnum.Post97RatingMessageText);
			Run.All(v, new SiteSettingsUpdateDTO { Settings = every }).Passes();

			// Setting the show flag to true makes the missing text give exactly one error.
			every.Single(s => s.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage).BooleanValue = true;
			Assert.Single(Run.All(v, new SiteSettingsUpdateDTO { Settings = every }).Errors);
		}
	}
}
