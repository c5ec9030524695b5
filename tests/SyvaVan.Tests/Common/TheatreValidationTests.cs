/*
 * Tests validation of patient IDs, patient products, theatre names, theatre users and theatre
 * selection. Format builds a Settings whose PatientIdFormat text is the enum name. The patient ID
 * validators read that setting to choose between one field of 5 to 50 characters and three NHS
 * fields of 3, 3 and 4 characters, each numeric or alphanumeric. Settings flags turn on
 * confirmation matching, and the ModuleEnum given to PatientIdValidator decides which flag
 * applies. TheatreCheck implements the theatre custom validator interfaces with a fixed predicate
 * built by Pass or Fail.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class TheatreValidationTests
	{
		private sealed class TheatreCheck : Check, ITheatreNameValidator, ITheatreGroupNameValidator, ITheatreReportGroupNameValidator,
			ITheatreProductTypeNameValidator, ITheatreUserNameValidator, ITheatreUserUniqueCodeValidator
		{
			public TheatreCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static TheatreCheck Pass() => new TheatreCheck(v => true);
		private static TheatreCheck Fail() => new TheatreCheck(v => false);

		/// <summary>
		/// Stores the format as its enum name string in Settings.Texts, where the patient ID
		/// validators read it.
		/// </summary>
		private static Settings Format(PatientIdFormatEnum format)
		{
			var settings = new Settings();
			settings.Texts[SettingEnum.PatientIdFormat] = format.ToString();
			return settings;
		}

		private static PatientIdDTO Parts(string one, string two, string three)
		{
			return new PatientIdDTO { PatientIdField1 = one, PatientIdField2 = two, PatientIdField3 = three };
		}

		[Fact]
		public void Basic_patient_id_is_5_to_50_characters_of_the_chosen_kind()
		{
			// In the basic numeric format, 5 digits pass, 4 fail on length, and a letter fails
			// with the format message.
			var numeric = new PatientIdValidator(Format(PatientIdFormatEnum.BasicNumeric), ModuleEnum.Theatre);
			Run.All(numeric, new PatientIdDTO { PatientIdField = "12345" }).Passes();
			Run.All(numeric, new PatientIdDTO { PatientIdField = "1234" }).Fails("PatientIdField");
			Run.All(numeric, new PatientIdDTO { PatientIdField = "1234A" }).Says("PatientId should be Basic Numeric Only Format");
			// When the ID is marked not available, even a 2-character ID passes.
			Run.All(numeric, new PatientIdDTO { PatientIdField = "12", IsPatientIdNotAvailable = true }).Passes();

			var alpha = new PatientIdValidator(Format(PatientIdFormatEnum.BasicAlphanumeric), ModuleEnum.Theatre);
			Run.All(alpha, new PatientIdDTO { PatientIdField = "AB123" }).Passes();
			// 51 characters is one over the limit.
			Run.All(alpha, new PatientIdDTO { PatientIdField = new string('A', 51) }).Fails("PatientIdField");
			Run.All(alpha, new PatientIdDTO { PatientIdField = "AB-12" }).Says("PatientId should be Basic Alpha Numeric Only Format");
		}

		[Fact]
		public void NHS_patient_id_is_three_parts_of_3_3_and_4()
		{
			var numeric = new PatientIdValidator(Format(PatientIdFormatEnum.NHSNumeric), ModuleEnum.Theatre);
			Run.All(numeric, Parts("123", "456", "7890")).Passes();
			// A field 1 of 2 characters and a field 2 of 4 fail on length; the letter in field 3
			// fails on format and is checked by message.
			var result = Run.All(numeric, Parts("12", "4567", "789A"));
			result.Fails("PatientIdField1", "PatientIdField2");
			result.Says("PatientId should be NHS Numeric Only Format");
			// Marking the ID not available skips all three length checks.
			var unavailable = Parts("12", "4", "7");
			unavailable.IsPatientIdNotAvailable = true;
			Run.All(numeric, unavailable).Passes();

			var alpha = new PatientIdValidator(Format(PatientIdFormatEnum.NHSAlphanumeric), ModuleEnum.Theatre);
			Run.All(alpha, Parts("AB1", "C2D", "E3F4")).Passes();
			// The hyphen breaks the alphanumeric format, and the 3-character third field is one
			// short of 4.
			result = Run.All(alpha, Parts("A-1", "C2D", "E3F"));
			result.Says("PatientId should be NHS Alpha Numeric Only Format");
			result.Fails("PatientIdField3");
		}

		[Fact]
		public void Theatre_confirmation_must_match_when_the_theatre_setting_is_on()
		{
			var settings = new Settings();
			settings.Flags[SettingEnum.TheatreConfirmPatientID] = true;
			// The basic field differs by one digit, field 1 differs and field 2 matches, so only
			// the parts that differ are reported.
			var dto = new PatientIdDTO { PatientIdField = "12345", ConfirmIdField = "12346", PatientIdField1 = "123", ConfirmIdField1 = "124", PatientIdField2 = "456", ConfirmIdField2 = "456" };

			var result = Run.All(new PatientIdValidator(settings, ModuleEnum.Theatre), dto);
			result.Fails("ConfirmIdField");
			result.Says("ConfirmId field 1 doesn't match PatientId field 1");
			result.SaysNot("ConfirmId field 2 doesn't match PatientId field 2");

			// With only the theatre flag on, the wash room module skips confirmation.
			Run.All(new PatientIdValidator(settings, ModuleEnum.WashRoom), dto).Passes();
		}

		[Fact]
		public void Wash_room_confirmation_must_match_when_the_wash_area_setting_is_on()
		{
			var settings = new Settings();
			settings.Flags[SettingEnum.WashAreaConfirmPatientIDs] = true;
			var dto = new PatientIdDTO { PatientIdField = "12345", ConfirmIdField = "12346", PatientIdField3 = "7890", ConfirmIdField3 = "7891" };

			var result = Run.All(new PatientIdValidator(settings, ModuleEnum.WashRoom), dto);
			result.Fails("ConfirmIdField");
			result.Says("ConfirmId field 3 doesn't match PatientId field 3");
			// The reverse also holds: the wash area flag has no effect for the theatre module.
			Run.All(new PatientIdValidator(settings, ModuleEnum.Theatre), dto).Passes();

			// Marking the ID not available turns off the confirmation check as well.
			dto.IsPatientIdNotAvailable = true;
			Run.All(new PatientIdValidator(settings, ModuleEnum.WashRoom), dto).FailsNot("ConfirmIdField");
		}

		[Fact]
		public void Wash_area_patient_id_follows_the_format_and_confirmation()
		{
			var numeric = new WashAreaPatientIdValidator(Format(PatientIdFormatEnum.BasicNumeric));
			Run.All(numeric, new PatientIdDTO { PatientIdField = "1234" }).Fails("PatientIdField");
			// The wash area messages spell numeric in lower case, unlike the PatientIdValidator
			// messages, so the asserted text differs between the two validators.
			Run.All(numeric, new PatientIdDTO { PatientIdField = "1234A" }).Says("PatientId should be Basic numeric Only Format");
			Run.All(new WashAreaPatientIdValidator(Format(PatientIdFormatEnum.BasicAlphanumeric)), new PatientIdDTO { PatientIdField = "AB-12" })
				.Says("PatientId should be Basic Alpha numeric Only Format");

			var nhs = new WashAreaPatientIdValidator(Format(PatientIdFormatEnum.NHSNumeric));
			Run.All(nhs, Parts("123", "456", "7890")).Passes();
			var result = Run.All(nhs, Parts("123", "45", "789A"));
			result.Fails("PatientIdField2");
			result.Says("PatientId should be NHS numeric Only Format");
			result = Run.All(new WashAreaPatientIdValidator(Format(PatientIdFormatEnum.NHSAlphanumeric)), Parts("AB1", "C-D", "E3F"));
			result.Says("PatientId should be NHS Alpha numeric Only Format");
			result.Fails("PatientIdField3");

			var settings = new Settings();
			settings.Flags[SettingEnum.WashAreaConfirmPatientIDs] = true;
			// ab12 against AB12 fails on ConfirmIdField, so values that differ only in case do not
			// match.
			result = Run.All(new WashAreaPatientIdValidator(settings), new PatientIdDTO { PatientIdField = "ab12", ConfirmIdField = "AB12", PatientIdField2 = "456", ConfirmIdField2 = "457" });
			result.Fails("ConfirmIdField");
			result.Says("ConfirmId field 2 doesn't match PatientId field 2");
		}

		/// <summary>
		/// Each flag turns on one IsEnable option of the product type, which decides which
		/// PatientProductDTO fields are required.
		/// </summary>
		private static PatientProductDTO Product(bool lot = false, bool supplier = false, bool cost = false, bool quantity = false)
		{
			return new PatientProductDTO
			{
				TheatreProduct = new TheatreProductDTO
				{
					Name = "Mesh",
					TheatreProductType = new TheatreProductTypeHeaderDTO { IsEnableLotNumber = lot, IsEnableSupplier = supplier, IsEnableCost = cost, IsEnableQuantity = quantity },
				},
			};
		}

		[Fact]
		public void Patient_product_needs_what_its_type_enables()
		{
			var v = new PatientProductValidator();
			Run.All(v, Product()).Passes();

			var all = Product(true, true, true, true);
			// A cost of 0 is rejected when cost is enabled.
			all.Cost = 0;
			Run.All(v, all).Fails("Batch", "SupplierId", "Cost", "Quantity");

			var dto = Product(lot: true);
			// A 26-character batch is expected to give the Lot Must Be Entered message, and the
			// nested product name is reported under TheatreProduct.Name.
			dto.Batch = new string('b', 26);
			dto.TheatreProduct.Name = "";
			var result = Run.All(v, dto);
			result.Says("Lot Must Be Entered");
			result.Fails("TheatreProduct.Name");
		}

		[Fact]
		public void Theatre_names_are_required_limited_and_checked_by_client()
		{
			Run.All(new TheatreValidator(Pass()), new TheatreFullDTO { Name = "", TheatreGroupId = Guid.NewGuid() }).Fails("Name");
			// A missing group is checked by its message rather than by property name.
			Run.All(new TheatreValidator(Pass()), new TheatreFullDTO { Name = "Th1" }).Says("Please select Theatre Group");
			Run.All(new TheatreValidator(Fail()), new TheatreFullDTO { Name = "Th1", TheatreGroupId = Guid.NewGuid() }).Fails("Name");

			// The group, report group, product type and supplier validators follow one pattern:
			// empty or 51-character names fail, and a failing custom check rejects a valid name.
			// The supplier validator takes no check.
			Run.All(new TheatreGroupValidator(Pass()), new TheatreGroupFullDTO { Name = new string('n', 51) }).Fails("Name");
			Run.All(new TheatreGroupValidator(Fail()), new TheatreGroupFullDTO { Name = "Main" }).Fails("Name");
			Run.All(new TheatreReportGroupValidator(Pass()), new TheatreReportGroupFullDTO { Name = "" }).Fails("Name");
			Run.All(new TheatreReportGroupValidator(Fail()), new TheatreReportGroupFullDTO { Name = "Ortho" }).Fails("Name");
			Run.All(new TheatreProductTypeValidator(Pass()), new TheatreProductTypeFullDTO { ProductType = new string('p', 51) }).Fails("ProductType");
			Run.All(new TheatreProductTypeValidator(Fail()), new TheatreProductTypeFullDTO { ProductType = "Implant" }).Fails("ProductType");
			Run.All(new TheatreSupplierValidator(), new SupplierFullDTO { Name = new string('s', 51) }).Fails("Name");
			Run.All(new TheatreSupplierValidator(), new SupplierFullDTO { Name = "" }).Fails("Name");
		}

		[Fact]
		public void Theatre_user_needs_name_permission_and_a_free_code()
		{
			// A default user fails all three required fields.
			Run.All(new TheatreUserValidator(Pass(), Pass()), new TheatreUserFullDTO()).Fails("Name", "PermissionLevel", "UniqueCode");

			// TheatreUserValidator takes the unique-code check first and the name check second, as
			// the next two runs show.
			var dto = new TheatreUserFullDTO { Name = "Sam", PermissionLevel = "1", UniqueCode = "TU1" };
			Run.All(new TheatreUserValidator(Pass(), Pass()), dto).Passes();
			Run.All(new TheatreUserValidator(Fail(), Pass()), dto).Fails("UniqueCode");
			Run.All(new TheatreUserValidator(Pass(), Fail()), dto).Fails("Name");
		}

		[Fact]
		public void Theatre_selection_needs_theatre_and_comment_when_required()
		{
			var v = new TheatreSelectionValidator();
			// TheatreId is required. A comment is needed only when IsCommentRequired is set, and
			// 51 characters is too long.
			Run.All(v, new PatientTheatreDTO()).Fails("TheatreId");
			Run.All(v, new PatientTheatreDTO { TheatreId = Guid.NewGuid() }).Passes();
			Run.All(v, new PatientTheatreDTO { TheatreId = Guid.NewGuid(), IsCommentRequired = true }).Fails("Comment");
			Run.All(v, new PatientTheatreDTO { TheatreId = Guid.NewGuid(), IsCommentRequired = true, Comment = new string('c', 51) }).Fails("Comment");
		}
	}
}
