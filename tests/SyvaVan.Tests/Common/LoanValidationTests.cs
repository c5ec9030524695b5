/*
 * Checks the two loan kit validators against LoanKitFullDTO instances and asserts the exact
 * messages each one returns. The Ordered status brings in the order-detail requirements. The
 * Pending status adds the rule that the required, return and theatre dates may not be earlier than
 * today. Each case builds a fresh validator and DTO and reads the result through the Run helpers.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Common.Validation.Loan;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class LoanValidationTests
	{
		[Fact]
		public void Ordered_loan_kit_needs_its_order_details()
		{
			// An Ordered kit with every field left unset is expected to report twelve
			// missing-field messages, covering the supplier, the purchase order, the dates and the
			// patient details.
			var result = Run.All(new LoanKitValidator(), new LoanKitFullDTO { Status = LoanKitStatusEnum.Ordered });
			result.Says("Loan Description is required", "Reason For Loan Must Be Selected", "Supplier Must Be Selected", "External Reference is required",
				"Required By Date is required", "PONumber is required", "Return Date is required", "Transfer Point Must Be Selected",
				"Theatre Date is required", "Procedure is required", "Consultant is required", "Patient Reference is required");

			// A Pending kit with only a description passes, so the order-detail rules apply to
			// Ordered and not to Pending.
			Run.All(new LoanKitValidator(), new LoanKitFullDTO { Description = "Hip kit", Status = LoanKitStatusEnum.Pending }).Passes();
		}

		[Fact]
		public void Pending_loan_kit_dates_may_not_be_in_the_past_and_costs_are_capped()
		{
			// Yesterday is used rather than today because a theatre date equal to today passes in
			// the status-edit test below.
			var yesterday = DateTime.Today.AddDays(-1);
			var dto = new LoanKitFullDTO { Description = "Hip kit", Status = LoanKitStatusEnum.Pending, RequiredDate = yesterday, ExpectedReturnDate = yesterday, TheatreDate = yesterday, DailyCost = 1000000, TotalCost = 1000000 };
			var result = Run.All(new LoanKitValidator(), dto);
			result.Says("Required Date cannot be in the past", "Return Date cannot be in the past", "Theatre Date cannot be in the past");
			// A cost of 1000000 fails while 999999 passes further down, so the cap lies between
			// those two values.
			result.Fails("DailyCost", "TotalCost");

			// Delivered keeps yesterday's dates and still passes, so the past-date rules are tied
			// to Pending; a null TotalCost is also accepted.
			dto.Status = LoanKitStatusEnum.Delivered;
			dto.DailyCost = 999999;
			dto.TotalCost = null;
			Run.All(new LoanKitValidator(), dto).Passes();
		}

		[Fact]
		public void Status_edit_checks_order_details_and_pending_dates()
		{
			// The status-edit validator expects nine messages for an empty Ordered kit. It words
			// the Description message differently from the full validator and does not ask for
			// procedure, consultant or patient reference.
			var result = Run.All(new EditLoanKitStatusValidator(), new LoanKitFullDTO { Status = LoanKitStatusEnum.Ordered });
			result.Says("Description is required", "Reason For Loan Must Be Selected", "External Reference is required", "PONumber is required",
				"Transfer Point Must Be Selected", "Supplier Must Be Selected", "Required By Date is required", "Return Date is required", "Theatre Date is required");

			var yesterday = DateTime.Today.AddDays(-1);
			Run.All(new EditLoanKitStatusValidator(), new LoanKitFullDTO { Description = "Kit", Status = LoanKitStatusEnum.Pending, RequiredDate = yesterday, ExpectedReturnDate = yesterday, TheatreDate = yesterday }).Says("Required Date cannot be in the past", "Return Date cannot be in the past", "Theatre Date cannot be in the past");
			Run.All(new EditLoanKitStatusValidator(), new LoanKitFullDTO { Description = "Kit", Status = LoanKitStatusEnum.Pending, TheatreDate = DateTime.Today }).Passes();
		}
	}
}
