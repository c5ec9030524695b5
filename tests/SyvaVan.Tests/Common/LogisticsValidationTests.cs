/*
 * Exercises the logistics validators for route jobs, routes, vehicle check settings and vehicles,
 * mostly through the inclusive 1 to 1440 minute range that several of them share. RouteValidator
 * also validates each entry of Jobs and reports errors under indexed names such as
 * Jobs[0].DurationInMins. VehicleValidator takes an IVehicleRegistrationValidator, which
 * RegistrationCheck supplies so that each test chooses whether the registration is accepted.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Logistics;
using SyvaVan.Common.Validation.Logistics.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class LogisticsValidationTests
	{
		/// <summary>
		/// Binds a fixed predicate to IVehicleRegistrationValidator through the Check base, so a
		/// test picks the registration outcome with a lambda that returns true or false.
		/// </summary>
		private sealed class RegistrationCheck : Check, IVehicleRegistrationValidator
		{
			public RegistrationCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		[Fact]
		public void Stop_jobs_need_transfer_point_and_time_to_stop()
		{
			var v = new JobValidator();
			// An ETAInMins of 0 is below the 1-minute floor and gives the time-to-stop message;
			// 1440 passes below, so the upper bound is inclusive.
			var stop = new RouteJobDTO { JobType = JobTypeEnum.Stop, DurationInMins = 10, ETAInMins = 0 };
			var result = Run.All(v, stop);
			result.Fails("TransferPointId");
			result.Says("Time To Stop Must Be Between 1 Minute and 1 Day (1440 minutes)");

			stop.TransferPointId = Guid.NewGuid();
			stop.ETAInMins = 1440;
			Run.All(v, stop).Passes();

			// A Break job with no TransferPointId and no ETA passes, so both of those rules apply
			// to Stop jobs.
			Run.All(v, new RouteJobDTO { JobType = JobTypeEnum.Break, DurationInMins = 30 }).Passes();
		}

		[Fact]
		public void Every_job_lasts_between_a_minute_and_a_day()
		{
			const string message = "Duration Must Be Between 1 Minute and 1 Day (1440 minutes)";
			// 0 and 1441 sit just outside the inclusive 1 to 1440 range, and both give the same
			// message.
			Run.All(new JobValidator(), new RouteJobDTO { JobType = JobTypeEnum.Break, DurationInMins = 0 }).Says(message);
			Run.All(new JobValidator(), new RouteJobDTO { JobType = JobTypeEnum.Break, DurationInMins = 1441 }).Says(message);
		}

		[Fact]
		public void Route_needs_description_durations_and_valid_jobs()
		{
			var v = new RouteValidator();
			// 1 and 1440 are the edge values of the range and still pass, with Jobs left unset.
			var route = new RouteFullDTO { Description = "North", StartDuration = 1, ReturnDuration = 1440, EndDuration = 30 };
			Run.All(v, route).Passes();

			var result = Run.All(v, new RouteFullDTO
			{
				Description = "", StartDuration = 0, ReturnDuration = 1441, EndDuration = 0,
				Jobs = new List<RouteJobDTO> { new RouteJobDTO { JobType = JobTypeEnum.Break, DurationInMins = 0 } },
			});
			result.Fails("Description");
			result.Says("Start Time Must Be Between 1 Minute and 1 Day (1440 minutes)", "Return Time Must Be Between 1 Minute and 1 Day (1440 minutes)", "End Time Must Be Between 1 Minute and 1 Day (1440 minutes)");
			// The invalid break job inside the list is reported under its indexed path, which
			// shows the job rules run on each entry.
			result.Fails("Jobs[0].DurationInMins");
		}

		[Fact]
		public void Vehicle_check_setting_needs_order_and_description()
		{
			// Order 0 and a 101-character description both fail, while order 1 with a short
			// description passes.
			Run.All(new VehicleCheckSettingValidator(), new VehicleCheckSettingFullDTO { Order = 0, Description = new string('d', 101) }).Fails("Order", "Description");
			Run.All(new VehicleCheckSettingValidator(), new VehicleCheckSettingFullDTO { Order = 1, Description = "Tyres" }).Passes();
		}

		[Fact]
		public void Vehicle_needs_details_weights_check_type_and_free_registration()
		{
			// Every field of this vehicle is valid, so only the registration check's result
			// changes the outcome between the next two runs.
			var ok = new VehicleFullDTO { Make = "Ford", VehicleModel = "Transit", Registration = "AB12CDE", MaximumWeight = 3500, VehicleWeight = 2000, CheckTypeId = Guid.NewGuid() };
			Run.All(new VehicleValidator(new RegistrationCheck(v => true)), ok).Passes();
			Run.All(new VehicleValidator(new RegistrationCheck(v => false)), ok).Fails("Registration");

			var result = Run.All(new VehicleValidator(new RegistrationCheck(v => true)), new VehicleFullDTO
			{
				Make = "", VehicleModel = new string('m', 129), Registration = "AB12CDEFGHI", MaximumWeight = 100000, VehicleWeight = 0,
			});
			// The eleven-character registration fails even though the custom check returns true,
			// so another rule also rejects it. MaximumWeight 100000 and VehicleWeight 0 are out of
			// range, and CheckTypeId is required.
			result.Fails("Make", "VehicleModel", "Registration", "MaximumWeight", "VehicleWeight", "CheckTypeId");
		}
	}
}
