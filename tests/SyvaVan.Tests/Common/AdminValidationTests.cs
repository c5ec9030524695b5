/*
 * Unit tests for the admin validators. Each test builds a validator, gives it a transfer object,
 * and asserts through Run which properties and messages come back. Validators that take check
 * interfaces receive an AdminCheck. Its Pass and Fail factories answer every value with true or
 * false, so a test can make that one check fail on its own. Run.All and Run.Basic run the same
 * validator and DTO, and the tests compare them to show which rules each set holds. Transfer point
 * tests start from TransferPoint(), a DTO that passes, and break one group of fields at a time.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class AdminValidationTests
	{
		/// <summary>
		/// One class implements every check interface these validators take, so the same Pass or
		/// Fail instance fits any of them. The function given to the constructor decides each
		/// value.
		/// </summary>
		private sealed class AdminCheck : Check, IConsultantReferenceValidator, IHospitalReferenceNumberValidator,
			INoteTextValidator, IProcedureCodeValidator, IRepairServiceLocationNameValidator, ISupplierNameValidator,
			ITheatreItemGroupNameValidator, ITransferPointLocationValidator, ITransferPointDescriptionLengthValidator,
			ITransferPointGLNValidator
		{
			public AdminCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		/// <summary>
		/// Pass answers every value with true and Fail with false. A test that swaps one for the
		/// other shows which property the check is reported against.
		/// </summary>
		private static AdminCheck Pass() => new AdminCheck(v => true);
		private static AdminCheck Fail() => new AdminCheck(v => false);

		[Fact]
		public void Consultant_reference_follows_the_chosen_format()
		{
			// The FormatGMC, FormatHCPC and FormatOther flags choose the reference format. GMC
			// wants exactly 7 digits, so 1234567 passes and the 6-digit 123456 gets the GMC
			// message.
			var v = new ConsultantValidator(Pass());
			var dto = new ConsultantFullDTO { FirstName = "Ann", LastName = "Lee", Reference = "1234567", FormatGMC = true };
			Run.All(v, dto).Passes();

			dto.Reference = "123456";
			Run.All(v, dto).Says("GMC Reference Must Be 7 Digit");

			// For HCPC, ab12345 is 2 letters then 5 digits and passes. a123456 has only one letter
			// before the digits, so it fails.
			dto = new ConsultantFullDTO { FirstName = "Ann", LastName = "Lee", Reference = "ab12345", FormatHCPC = true };
			Run.All(v, dto).Passes();
			dto.Reference = "a123456";
			Run.All(v, dto).Says("HCPC Reference Must Be 2 characters and 5 digits");

			// Under FormatOther only length is tested here: REF-0000001 is 11 characters, one over
			// the 10 the message names.
			dto = new ConsultantFullDTO { FirstName = "Ann", LastName = "Lee", Reference = "REF-0000001", FormatOther = true };
			Run.All(v, dto).Says("Reference is a maximum of 10 charaters");
		}

		[Fact]
		public void Consultant_names_and_reference_are_required_and_reference_checked_by_client()
		{
			// A missing FirstName, a 101-character LastName and a missing Reference each give an
			// error on their own property in one run.
			Run.All(new ConsultantValidator(Pass()), new ConsultantFullDTO { LastName = new string('l', 101) }).Fails("FirstName", "LastName", "Reference");

			var dto = new ConsultantFullDTO { FirstName = "Ann", LastName = "Lee", Reference = "X1" };
			// A failing check is reported on Reference under Run.All, yet the same DTO passes
			// Run.Basic. So the consultant's check runs only in the full set.
			Run.All(new ConsultantValidator(Fail()), dto).Fails("Reference");
			Run.Basic(new ConsultantValidator(Fail()), dto).Passes();
		}

		[Fact]
		public void GTIN_is_12_to_14_digits()
		{
			var v = new GTINAssignValidator();
			Run.All(v, new GTINAssignDTO { GTINCode = "123456789012" }).Passes();
			Run.All(v, new GTINAssignDTO { GTINCode = "12345678901" }).Fails("GTINCode");
			Run.All(v, new GTINAssignDTO { GTINCode = "123456789012345" }).Fails("GTINCode");
			Run.All(v, new GTINAssignDTO { GTINCode = "12345678901A" }).Says("GTIN code must be wholly numeric");
		}

		[Fact]
		public void Hospital_needs_names_and_a_free_reference()
		{
			// A default DTO lacks all three required values.
			Run.All(new HospitalValidator(Pass()), new HospitalFullDTO()).Fails("Name", "ReferenceNumber", "ShortName");

			var dto = new HospitalFullDTO { Name = "General", ShortName = "GEN", ReferenceNumber = "H1" };
			Run.All(new HospitalValidator(Pass()), dto).Passes();
			// Unlike the consultant, the hospital's reference check also fails the DTO under
			// Run.Basic.
			Run.Basic(new HospitalValidator(Fail()), dto).Fails("ReferenceNumber");
		}

		[Fact]
		public void Lookup_texts_are_limited_and_checked_by_client()
		{
			// A single space counts as an empty description here, and 51 characters is too long.
			Run.All(new NonConformanceReasonValidator(), new NonConformanceReasonFullDTO { Description = " " }).Fails("Description");
			Run.All(new NonConformanceReasonValidator(), new NonConformanceReasonFullDTO { Description = new string('d', 51) }).Fails("Description");

			// A note may be empty, fails at 251 characters, and a failing check is reported on
			// Description.
			Run.All(new NoteValidator(Pass()), new LookupFullDTO { Description = "" }).Passes();
			Run.All(new NoteValidator(Pass()), new LookupFullDTO { Description = new string('d', 251) }).Fails("Description");
			Run.All(new NoteValidator(Fail()), new LookupFullDTO { Description = "Note" }).Fails("Description");

			// Unlike a note, a theatre item group needs a description; 51 characters is too long.
			Run.All(new TheatreItemGroupValidator(Pass()), new TheatreItemGroupDTO { Description = "" }).Fails("Description");
			Run.All(new TheatreItemGroupValidator(Pass()), new TheatreItemGroupDTO { Description = new string('d', 51) }).Fails("Description");
			Run.All(new TheatreItemGroupValidator(Fail()), new TheatreItemGroupDTO { Description = "Scopes" }).Fails("Description");
		}

		[Fact]
		public void Procedure_needs_code_without_spaces_description_and_chapter()
		{
			var v = new ProcedureValidator(Pass());
			// A dash in the code is accepted, but a space is not. ChapterId must be set.
			var dto = new ProcedureFullDTO { Code = "AB-12", Description = "Hip", ChapterId = Guid.NewGuid() };
			Run.All(v, dto).Passes();

			dto.Code = "AB 12";
			Run.All(v, dto).Says("Spaces in code are not allowed");

			// A 101-character code, a 251-character description and no chapter give three errors
			// from one run.
			var result = Run.All(v, new ProcedureFullDTO { Code = new string('c', 101), Description = new string('d', 251) });
			result.Fails("Code", "Description");
			result.Says("Chapter Must Be Selected");

			// With an otherwise valid DTO, the failing check lands on Code.
			Run.All(new ProcedureValidator(Fail()), new ProcedureFullDTO { Code = "AB", Description = "Hip", ChapterId = Guid.NewGuid() }).Fails("Code");
		}

		[Fact]
		public void Supplier_and_repair_location_need_a_free_name_and_a_valid_contact()
		{
			// Supplier Name must be non-empty and pass the check. A given contact is validated
			// too, and its errors are named under Contact, as a 26-character Town shows.
			Run.All(new SupplierValidator(Pass()), new SupplierFullDTO { Name = "" }).Fails("Name");
			Run.All(new SupplierValidator(Fail()), new SupplierFullDTO { Name = "Acme" }).Fails("Name");
			Run.All(new SupplierValidator(Pass()), new SupplierFullDTO { Name = "Acme" }).Passes();
			Run.All(new SupplierValidator(Pass()), new SupplierFullDTO { Name = "Acme", Contact = new ContactFullDTO { Town = new string('t', 26) } }).Fails("Contact.Town");

			// Repair locations follow the same rules. A null name fails, and the postcode XX is
			// reported as Contact.Postcode.
			Run.All(new RepairServiceLocationValidator(Pass()), new RepairServiceLocationFullDTO { Name = null }).Fails("Name");
			Run.All(new RepairServiceLocationValidator(Fail()), new RepairServiceLocationFullDTO { Name = "Fixit" }).Fails("Name");
			Run.All(new RepairServiceLocationValidator(Pass()), new RepairServiceLocationFullDTO { Name = "Fixit", Contact = new ContactFullDTO { Postcode = "XX" } }).Fails("Contact.Postcode");
		}

		[Fact]
		public void Additional_machine_note_needs_text_or_a_chosen_note()
		{
			var v = new AdditionalMachineNoteValidator();
			// A one-time note needs its own text; otherwise a note must be picked through
			// AdditionalNoteId.
			Run.All(v, new MachineCycleNotesHistoryDTO { IsOneTimeNote = true, AdditionalNoteDescription = "" }).Fails("AdditionalNoteDescription");
			Run.All(v, new MachineCycleNotesHistoryDTO { IsOneTimeNote = true, AdditionalNoteDescription = "Seal" }).Passes();
			Run.All(v, new MachineCycleNotesHistoryDTO { IsOneTimeNote = false }).Fails("AdditionalNoteId");
			// IsOneTimeNote is left false here, so a DTO with only a chosen note passes.
			Run.All(v, new MachineCycleNotesHistoryDTO { AdditionalNoteId = Guid.NewGuid() }).Passes();
		}

		[Fact]
		public void Triggered_event_needs_contact_and_event()
		{
			// A default DTO has neither ContactId nor EventTypeId, so both messages come from one
			// run.
			Run.All(new TriggeredEventValidator(), new TriggeredEventFullDTO()).Says("Contact Must Be Selected", "Triggered Event Must Be Selected");
			Run.All(new TriggeredEventValidator(), new TriggeredEventFullDTO { ContactId = Guid.NewGuid(), EventTypeId = Guid.NewGuid() }).Passes();
		}

		/// <summary>
		/// Baseline transfer point that passes every rule: a location, transfer enabled and one
		/// processing site.
		/// </summary>
		private static TransferPointFullDTO TransferPoint()
		{
			return new TransferPointFullDTO
			{
				Location = "Ward 1", TransferEnabled = true,
				ProcessingSiteLocations = new List<ForeignKeyItem> { new ForeignKeyItem() },
			};
		}

		/// <summary>
		/// Every check defaults to Pass, so naming one argument isolates that check.
		/// </summary>
		private static TransferPointValidator TransferPointValidator(AdminCheck location = null, AdminCheck length = null, AdminCheck gln = null)
		{
			return new TransferPointValidator(location ?? Pass(), length ?? Pass(), gln ?? Pass());
		}

		[Fact]
		public void Transfer_point_needs_location_processing_site_and_in_range_values()
		{
			// The length check records that it ran. It runs for the valid baseline but not for the
			// second DTO, whose Location is empty.
			var lengthChecked = false;
			var v = TransferPointValidator(length: new AdminCheck(x => { lengthChecked = true; return true; }));
			Run.All(v, TransferPoint()).Passes();
			Assert.True(lengthChecked);

			lengthChecked = false;
			var dto = TransferPoint();
			dto.Location = "";
			dto.ProcessingSiteLocations = new List<ForeignKeyItem>();
			// Each field here is out of range: a negative charge, 101 invoices, a 5-character
			// prefix and a 101-character GLN. The empty site list is reported as
			// ProcessingSiteName.
			dto.DeliveryCharge = -1;
			dto.NoOfInvoices = 101;
			dto.UserCodePrefix = "ABCDE";
			dto.GlobalLocationNumber = new string('g', 101);
			var result = Run.All(v, dto);
			Assert.False(lengthChecked);
			result.Fails("Location", "ProcessingSiteName", "DeliveryCharge", "NoOfInvoices", "UserCodePrefix", "GlobalLocationNumber");

			// The location and GLN checks each report on their own property.
			Run.All(TransferPointValidator(location: Fail()), TransferPoint()).Fails("Location");
			Run.All(TransferPointValidator(gln: Fail()), TransferPoint()).Fails("GlobalLocationNumber");
		}

		[Fact]
		public void GLN_prefix_and_location_together_are_at_most_12()
		{
			const string message = "GLN Prefix And Location Must Be 12 Charaters Or Less";
			var dto = TransferPoint();
			// 7 + 5 = 12 characters is allowed; 7 + 6 = 13 gets the message.
			dto.GLNPrefix = "1234567";
			dto.GLNLocation = "12345";
			Run.All(TransferPointValidator(), dto).SaysNot(message);

			dto.GLNLocation = "123456";
			Run.All(TransferPointValidator(), dto).Says(message);

			// With a null prefix, a 13-character location alone still goes over 12.
			dto.GLNPrefix = null;
			dto.GLNLocation = "1234567890123";
			Run.All(TransferPointValidator(), dto).Says(message);

			// A whitespace-only location gives no message, even with a 13-character prefix.
			dto.GLNPrefix = "1234567890123";
			dto.GLNLocation = " ";
			Run.All(TransferPointValidator(), dto).SaysNot(message);
		}

		[Fact]
		public void Tray_quantity_charges_need_one_charge_and_a_trigger_for_higher_charges()
		{
			var dto = TransferPoint();
			// With tray charging on, the instrument and component charges may not both be 0. Each
			// message names the other charge.
			dto.IncludeTrayQuantityCharge = true;
			dto.InstrumentQuantityCharge = 0;
			dto.ComponentQuantityCharge = 0;
			Run.All(TransferPointValidator(), dto).Says("Instrument Charge cannot be 0 when Component Charge is 0", "Component Charge cannot be 0 when Instrument Charge is 0");

			// One non-zero charge, with the other null, passes.
			dto.InstrumentQuantityCharge = 2;
			dto.ComponentQuantityCharge = null;
			Run.All(TransferPointValidator(), dto).Passes();

			// A higher charge needs a trigger, and a trigger of 0 is rejected like a missing one.
			dto.InstrumentQuantityHigherCharge = 3;
			Run.All(TransferPointValidator(), dto).Fails("PackQuantityHigherChargeTrigger");
			dto.PackQuantityHigherChargeTrigger = 0;
			Run.All(TransferPointValidator(), dto).Fails("PackQuantityHigherChargeTrigger");

			// A trigger of 10 without higher charges asks for the instrument one while
			// InstrumentQuantityCharge is 2. It asks for the component one once
			// ComponentQuantityCharge is 1.
			dto.InstrumentQuantityHigherCharge = null;
			dto.PackQuantityHigherChargeTrigger = 10;
			Run.All(TransferPointValidator(), dto).Says("Instrument Higher Charge Must Be Set When Trigger Value Specified");
			dto.ComponentQuantityCharge = 1;
			Run.All(TransferPointValidator(), dto).Says("Component Higher Charge Must Be Set When Trigger Value Specified");
		}

		[Fact]
		public void SLA_settings_are_required_when_SLA_is_on()
		{
			var dto = TransferPoint();
			// With SLA on and period 0, the start point, end point, priority choice, period and
			// owner-site record are all reported.
			dto.IsSLA = true;
			dto.SLAPeriod = 0;
			var result = Run.All(TransferPointValidator(), dto);
			result.Fails("SLAStartPoint", "SLAEndPoint");
			result.Says("You must indicate if Temporary Priority will be set or not", "SLA Period in days and hours must be set");
			result.Fails("IsSLAOwnerSiteRecord");

			dto.SLAStartPoint = SLATriggerPointEnum.StartSSDReturn;
			dto.SLAEndPoint = SLATriggerPointEnum.EndTransferReceive;
			// Negative transit and breach times fail. With SLASetPriority true, the breach time
			// gets its own message and SLASuppressPriorityLabel is reported until it has a value.
			dto.SLATransitTime = -1;
			dto.SLASetPriority = true;
			dto.SLABreachTime = -1;
			dto.SLAPeriod = 48;
			dto.IsSLAOwnerSiteRecord = true;
			result = Run.All(TransferPointValidator(), dto);
			result.Fails("SLATransitTime");
			result.Says("Set period before Breach when Temporary Priority will be set.");
			result.Fails("SLASuppressPriorityLabel");

			// Zero is accepted for both times, and with the suppress label false every SLA rule
			// passes.
			dto.SLATransitTime = 0;
			dto.SLABreachTime = 0;
			dto.SLASuppressPriorityLabel = false;
			Run.All(TransferPointValidator(), dto).Passes();
		}

		[Fact]
		public void SLA_priority_period_must_be_below_SLA_period()
		{
			var dto = TransferPoint();
			// A priority period of 47 without an SLA period fails. With a period of 48 it passes,
			// and 48 against 48 fails because it must be strictly less.
			dto.SLAPriorityPeriod = 47;
			Run.All(TransferPointValidator(), dto).Says("SLA Period must be set if Priority Period is set");

			dto.SLAPeriod = 48;
			Run.All(TransferPointValidator(), dto).Passes();
			dto.SLAPriorityPeriod = 48;
			Run.All(TransferPointValidator(), dto).Says("SLA Priority Period must be less than SLA Period");
		}

		[Fact]
		public void Transfer_trigger_points_need_transfer_enabled()
		{
			var dto = TransferPoint();
			// StartTransferSend and EndTransferReceive both require TransferEnabled, and each
			// point gets its own message.
			dto.TransferEnabled = false;
			dto.SLAStartPoint = SLATriggerPointEnum.StartTransferSend;
			dto.SLAEndPoint = SLATriggerPointEnum.EndTransferReceive;
			Run.All(TransferPointValidator(), dto).Says("Must be Transfer enabled for the selected SLA Start Point", "Must be Transfer enabled for the selected SLA End Point");

			dto.TransferEnabled = true;
			Run.All(TransferPointValidator(), dto).Passes();
		}

		[Fact]
		public void Transfer_point_bulk_update_checks_counts_and_SLA_when_multi_updating()
		{
			var v = new TransferPointUpdateValidator();
			// 101 trolley notes and a 101-character GLN both fail in the bulk update.
			var dto = new TransferPointsUpdateDTO { NoOfTrolleyNotes = 101, GlobalLocationNumber = new string('g', 101) };
			Run.All(v, dto).Fails("NoOfTrolleyNotes", "GlobalLocationNumber");

			// With IsSLAMultiUpdate false, an otherwise empty DTO passes.
			Run.All(v, new TransferPointsUpdateDTO { IsSLAMultiUpdate = false }).Passes();

			// Once SLA multi-update is on, this run reports a missing start point, transit time,
			// period and owner-site choice, and a missing breach period for the set priority.
			dto = new TransferPointsUpdateDTO { IsSLAMultiUpdate = true, SLAEndPoint = SLATriggerPointEnum.EndTransferReceive, SLASetPriority = true };
			var result = Run.All(v, dto);
			result.Fails("SLATransitTime", "SLAStartPoint");
			result.Says("Set period before Breach when Temporary Priority will be set.", "SLA Period in days and hours must be set", "You must indicate if SLA Is Recorded Against Owner Site or Processing Site");

			// Everything else is valid here. Assert.Single proves the equal priority period is the
			// only error.
			dto = new TransferPointsUpdateDTO { IsSLAMultiUpdate = true, SLAStartPoint = SLATriggerPointEnum.StartSSDReturn, SLAEndPoint = SLATriggerPointEnum.EndSSDDespatch, SLASetPriority = false, SLAPeriod = 48, SLAPriorityPeriod = 48, IsSLAOwnerSiteRecord = true };
			result = Run.All(v, dto);
			result.Says("SLA Priority Period must be less than SLA Period");
			Assert.Single(result.Errors);
		}

		[Fact]
		public void Transfer_point_bulk_update_trigger_must_be_positive_with_a_higher_charge()
		{
			var v = new TransferPointUpdateValidator();
			// A trigger of 0 fails only alongside a higher charge; on its own it passes.
			Run.All(v, new TransferPointsUpdateDTO { PackQuantityHigherChargeTrigger = 0, InstrumentQuantityHigherCharge = 2 }).Fails("PackQuantityHigherChargeTrigger");
			Run.All(v, new TransferPointsUpdateDTO { PackQuantityHigherChargeTrigger = 0 }).Passes();
		}
	}
}
