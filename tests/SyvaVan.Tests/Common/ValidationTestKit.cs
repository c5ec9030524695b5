/*
 * Shared helpers for validation tests. Run validates a transfer object with FluentValidation,
 * either across every rule set or only the Basic one. Its extension methods then assert on the
 * errors by exact property name or exact message, and failure text lists all errors. Check lets a
 * lambda decide a property validator's result. Settings answers ISettingsReader from dictionaries
 * a test fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using FluentValidation.Validators;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	/// <summary>
	/// Runs a validator the way the client does: "*" (every rule set and the rules outside any),
	/// or one named rule set.
	/// </summary>
	internal static class Run
	{
		public static ValidationResult All<T>(IValidator<T> validator, T dto)
		{
			// IncludeAllRuleSets makes the result cover the rules in every rule set as well as the
			// rules outside any.
			return validator.Validate(dto, o => o.IncludeAllRuleSets());
		}

		public static ValidationResult Basic<T>(IValidator<T> validator, T dto)
		{
			// The rule set name is the enum member's name, so the validators must declare a rule
			// set named "Basic".
			return validator.Validate(dto, o => o.IncludeRuleSets(ValidationLevel.Basic.ToString()));
		}

		public static bool Has(this ValidationResult result, string propertyName)
		{
			// The comparison is exact and case-sensitive, so a nested property must be given by
			// its full path as FluentValidation reports it.
			return result.Errors.Any(e => e.PropertyName == propertyName);
		}

		public static bool HasMessage(this ValidationResult result, string message)
		{
			return result.Errors.Any(e => e.ErrorMessage == message);
		}

		public static void Passes(this ValidationResult result)
		{
			// When the result is invalid, the assertion message lists every error so the failing
			// rule can be seen.
			Assert.True(result.IsValid, Describe(result));
		}

		/// <summary>
		/// Passes when each named property has at least one error, and ignores errors on properties
		/// not named. With no names given, it never asserts anything.
		/// </summary>
		public static void Fails(this ValidationResult result, params string[] propertyNames)
		{
			foreach (var name in propertyNames)
				Assert.True(result.Has(name), "no failure on " + name + Describe(result));
		}

		/// <summary>
		/// Fails as soon as any named property has an error.
		/// </summary>
		public static void FailsNot(this ValidationResult result, params string[] propertyNames)
		{
			foreach (var name in propertyNames)
				Assert.False(result.Has(name), "failure on " + name + Describe(result));
		}

		/// <summary>
		/// Messages must match in full, with {PropertyName} already filled in by FluentValidation.
		/// </summary>
		public static void Says(this ValidationResult result, params string[] messages)
		{
			foreach (var message in messages)
				Assert.True(result.HasMessage(message), "no \"" + message + "\"" + Describe(result));
		}

		public static void SaysNot(this ValidationResult result, params string[] messages)
		{
			foreach (var message in messages)
				Assert.False(result.HasMessage(message), "\"" + message + "\" given");
		}

		private static string Describe(ValidationResult result)
		{
			// For example, errors on FileName and Cycle give "; errors: FileName: <msg> | Cycle:
			// <msg>", and no errors give "; errors: ".
			return "; errors: " + string.Join(" | ", result.Errors.Select(e => e.PropertyName + ": " + e.ErrorMessage));
		}
	}

	/// <summary>
	/// Test double of a client-side check (the I...Validator property validators the client
	/// implements against the server): the lambda decides whether the value passes. Each test
	/// file derives a class from it that carries the interfaces its validators take.
	/// </summary>
	internal class Check : PropertyValidator
	{
		private readonly Func<object, bool> _isValid;

		/// <summary>
		/// FluentValidation fills in {PropertyName}, so a failure reads, for example, "File Name
		/// failed the check" with the display name.
		/// </summary>
		public Check(Func<object, bool> isValid) : base("{PropertyName} failed the check")
		{
			_isValid = isValid;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			// The lambda sees only the property's value and not the object that holds it.
			return _isValid(context.PropertyValue);
		}
	}

	/// <summary>
	/// Test double of the client's settings reader: answers from the values a test sets.
	/// </summary>
	internal sealed class Settings : ISettingsReader
	{
		/// <summary>
		/// These dictionaries are public so a test can set a value before the validator reads it.
		/// </summary>
		public readonly Dictionary<SettingEnum, bool> Flags = new Dictionary<SettingEnum, bool>();
		public readonly Dictionary<SettingEnum, string> Texts = new Dictionary<SettingEnum, string>();
		public readonly Dictionary<SystemSettingEnum, bool> SystemFlags = new Dictionary<SystemSettingEnum, bool>();

		public bool GetBooleanSetting(SettingEnum setting)
		{
			bool value;
			// A setting not in Flags reads as false, as does one stored as false.
			return Flags.TryGetValue(setting, out value) && value;
		}

		public bool GetBooleanSetting(SettingEnum setting, Guid siteLocationId)
		{
			// The site location is ignored, so every site gets the same answer.
			return GetBooleanSetting(setting);
		}

		public double GetNumberSetting(SettingEnum setting)
		{
			// Number settings always read as 0, and the nullable variant reads as null.
			return 0;
		}

		public double? GetNullableNumberSetting(SettingEnum setting)
		{
			return null;
		}

		public string GetStringSetting(SettingEnum setting)
		{
			string value;
			// A text not set by the test reads as null.
			return Texts.TryGetValue(setting, out value) ? value : null;
		}

		public string GetStringSetting(SettingEnum setting, Guid siteLocationId)
		{
			return GetStringSetting(setting);
		}

		public SettingDTO GetSettingDTO(SettingEnum setting)
		{
			return null;
		}

		public string GetSystemSettingString(SystemSettingEnum setting)
		{
			return null;
		}

		public bool GetSystemSettingBoolean(SystemSettingEnum setting)
		{
			bool value;
			// A system flag that was not set reads as false.
			return SystemFlags.TryGetValue(setting, out value) && value;
		}

		public int GetSystemSettingInteger(SystemSettingEnum setting)
		{
			return 0;
		}
	}
}
