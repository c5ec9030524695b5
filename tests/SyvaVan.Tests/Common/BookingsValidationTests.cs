/*
 * Runs the bookings validators through Run.All and checks which property names and messages each
 * result reports. Validators that take client-side checks get a BookingsCheck from Pass or Fail,
 * so a test can force those checks to accept or reject and observe only the rule under test.
 * LeadTimes and Setting build a module settings DTO from numbered site settings. Appointment
 * builds a manual appointment that later tests change one field at a time.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class BookingsValidationTests
	{
		/// <summary>
		/// One class implements all six custom-check interfaces, so a single instance can be passed
		/// to any of these validators; the predicate given to the base Check decides the outcome.
		/// </summary>
		private sealed class BookingsCheck : Check, IConsultantPreferenceDuplicateValidator, IConsultantPreferenceHospitalValidator,
			IConsultantPreferenceVariantValidator, IManualAppointmentReferenceValidator, IProcedureExtraDescriptionValidator,
			ITraySetProcessingBandFromValidator
		{
			public BookingsCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		/// <summary>
		/// Pass accepts every value and Fail rejects every value, separating a validator's own
		/// rules from its injected checks.
		/// </summary>
		private static BookingsCheck Pass() => new BookingsCheck(v => true);
		private static BookingsCheck Fail() => new BookingsCheck(v => false);

		private static SettingDTO Setting(SettingEnum code, double? number)
		{
			return new SettingDTO { SettingDefinition = new SettingDefinitionDTO { ReferenceCode = code }, NumberValue = number };
		}

		/// <summary>
		/// With no arguments the settings list is empty, which the procedure test relies on so that
		/// only the procedure lead times are judged.
		/// </summary>
		private static BookingsModuleSettingsDTO LeadTimes(params SettingDTO[] settings)
		{
			return new BookingsModuleSettingsDTO { SiteSettings = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO>(settings) } };
		}

		[Fact]
		public void Default_compressed_lead_time_may_not_exceed_default_lead_time()
		{
			const string message = "Default Compressed Lead Time Must Be Less Or Equal To Default Lead Time";
			var v = new BookingsModuleSettingsValidator();
			// Lead time 5 with compressed 7 is rejected, while 5 with 5 passes, so equality is
			// allowed. The rule is expected to stay silent when the default lead time is null or
			// absent.
			Run.All(v, LeadTimes(Setting(SettingEnum.BookingDefaultLeadTime, 5), Setting(SettingEnum.BookingDefaultCompressedLeadTime, 7))).Says(message);
			Run.All(v, LeadTimes(Setting(SettingEnum.BookingDefaultLeadTime, 5), Setting(SettingEnum.BookingDefaultCompressedLeadTime, 5))).Passes();
			Run.All(v, LeadTimes(Setting(SettingEnum.BookingDefaultLeadTime, null), Setting(SettingEnum.BookingDefaultCompressedLeadTime, 7))).Passes();
			Run.All(v, LeadTimes(Setting(SettingEnum.BookingDefaultCompressedLeadTime, 7))).Passes();
		}

		[Fact]
		public void Procedure_compression_time_may_not_exceed_its_lead_time()
		{
			var dto = LeadTimes();
			dto.ProcedureLeadTimes = new List<ProcedureLeadTimeDTO>
			{
				new ProcedureLeadTimeDTO { LeadTime = 3, CompressionTime = 3 },
				new ProcedureLeadTimeDTO { LeadTime = 3, CompressionTime = 4 },
			};
			// Errors are keyed by indexed property path. Entry 0 has compression 3, equal to its
			// lead time 3, and passes; entry 1 has 4 against 3 and fails.
			var result = Run.All(new BookingsModuleSettingsValidator(), dto);
			result.FailsNot("ProcedureLeadTimes[0].CompressionTime");
			result.Fails("ProcedureLeadTimes[1].CompressionTime");
		}

		[Fact]
		public void Procedure_extras_need_declaration_and_a_free_description()
		{
			Run.All(new BookingProcedureExtrasValidator(), new BookingProcedureExtraFullDTO()).Says("Declaration must be confirmed before save allowed");
			Run.All(new BookingProcedureExtrasValidator(), new BookingProcedureExtraFullDTO { ProcedureExtraDeclaration = true }).Passes();

			// Empty and 51-character descriptions fail on the validator's own rules. The third
			// description is acceptable, so only the rejecting injected check can cause that
			// failure.
			Run.All(new ProcedureExtraValidator(Pass()), new ProcedureExtraFullDTO { Description = "" }).Fails("Description");
			Run.All(new ProcedureExtraValidator(Pass()), new ProcedureExtraFullDTO { Description = new string('d', 51) }).Fails("Description");
			Run.All(new ProcedureExtraValidator(Fail()), new ProcedureExtraFullDTO { Description = "Drill" }).Fails("Description");
		}

		[Fact]
		public void Consultant_preference_needs_hospital_and_client_checks()
		{
			var dto = new ConsultantPreferenceFullDTO { Variant = "A" };
			// Without a hospital, the required-selection message is expected. The next calls show
			// that the first injected check reports on Variant and the second on Hospital.
			Run.All(new ConsultantPreferenceValidator(Pass(), Pass()), dto).Says("Hospital Must Be Selected");

			dto.Hospital = new ForeignKeyItem();
			Run.All(new ConsultantPreferenceValidator(Pass(), Pass()), dto).Passes();
			Run.All(new ConsultantPreferenceValidator(Fail(), Pass()), dto).Fails("Variant");
			Run.All(new ConsultantPreferenceValidator(Pass(), Fail()), dto).Fails("Hospital");

			var duplicate = new ConsultantPreferenceDuplicateDTO { SourceConsultantPreferenceId = Guid.NewGuid() };
			Run.All(new ConsultantPreferenceDuplicateValidator(Fail()), duplicate).Fails("SourceConsultantPreferenceId");
			Run.All(new ConsultantPreferenceDuplicateValidator(Pass()), duplicate).Passes();
		}

		private static ManualAppointmentFullDTO Appointment()
		{
			// Every field is set, dated today at 09:00 for 60 minutes, so this baseline passes
			// with accepting checks.
			return new ManualAppointmentFullDTO
			{
				HospitalId = Guid.NewGuid(), ConsultantId = Guid.NewGuid(), ProcedureId = Guid.NewGuid(), ConsultantPreferenceId = Guid.NewGuid(),
				AppointmentStartDate = DateTime.Today, AppointmentStartTime = TimeSpan.FromHours(9), AppointmentDuration = 60, AppointmentReference = "A1",
			};
		}

		[Fact]
		public void Manual_appointment_needs_its_selections_date_time_and_duration()
		{
			Run.All(new ManualAppointmentValidator(Pass()), Appointment()).Passes();

			// A default DTO leaves all selections, the date, the time and the duration unset;
			// three report selection messages and the rest are checked by property name.
			var result = Run.All(new ManualAppointmentValidator(Pass()), new ManualAppointmentFullDTO());
			result.Says("Hospital Must Be Selected", "Consultant Must Be Selected", "Procedure Must Be Selected");
			result.Fails("ConsultantPreferenceId", "AppointmentStartDate", "AppointmentStartTime", "AppointmentDuration");

			Run.All(new ManualAppointmentValidator(Fail()), Appointment()).Fails("AppointmentReference");
		}

		[Fact]
		public void Manual_appointment_date_may_not_move_into_the_past()
		{
			const string message = "Appointment Date Must Be Equal To Or Greater Than Today";
			var dto = Appointment();
			dto.AppointmentStartDate = DateTime.Today.AddDays(-1);
			Run.All(new ManualAppointmentValidator(Pass()), dto).Says(message);

			// Yesterday is rejected as a new date, but once OriginalAppointmentStartDate equals it
			// the date passes, so only moving a date into the past is blocked.
			dto.OriginalAppointmentStartDate = dto.AppointmentStartDate;
			Run.All(new ManualAppointmentValidator(Pass()), dto).Passes();
		}

		[Fact]
		public void Tray_set_band_start_is_checked_by_client()
		{
			Run.All(new TraySetProcessingBandValidator(Fail()), new TraySetProcessingBandFullDTO { From = 10 }).Fails("From");
			Run.All(new TraySetProcessingBandValidator(Pass()), new TraySetProcessingBandFullDTO { From = 10 }).Passes();
		}
	}
}
