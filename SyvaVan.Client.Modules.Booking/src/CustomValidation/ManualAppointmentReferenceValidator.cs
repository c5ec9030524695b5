/*
 * Checks that a new manual appointment's reference is not already used by a booking, failing with
 * "{PropertyName} is already in use" when the server reports a match. IsValid reads the whole
 * ManualAppointmentFullDTO from the parent validation context. For unsaved records (empty Id) with
 * a non-empty reference, it sends a blocking GetBookingByAppointmentReferenceRequest that also
 * searches pending manual appointments. Every other case passes.
 */
using FluentValidation;
using FluentValidation.Validators;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;

namespace SyvaVan.Client.Modules.Booking.CustomValidation
{
    [Export(typeof(IManualAppointmentReferenceValidator))]
    public class ManualAppointmentReferenceValidator : PropertyValidator, IManualAppointmentReferenceValidator
    {

        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public ManualAppointmentReferenceValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }


        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The property value alone lacks the Id, so the parent context is cast; a context for
            // any other instance type gives null and the check passes.
            ValidationContext<ManualAppointmentFullDTO> v = context.ParentContext as ValidationContext<ManualAppointmentFullDTO>;

            if(v != null)
            {
                ManualAppointmentFullDTO manualAppointment = v.InstanceToValidate;
                if (manualAppointment != null &&
                    manualAppointment.Id == Guid.Empty &&
                    !string.IsNullOrEmpty(manualAppointment.AppointmentReference))
                {
                    BookingIdResponse response = _dispatcherService.DispatchRequest<GetBookingByAppointmentReferenceRequest, BookingIdResponse>(new GetBookingByAppointmentReferenceRequest
                    {
                        AppointmentReference = manualAppointment.AppointmentReference,
                        IncludePendingManualAppointments = true
                    });


                    // Fails only when EntityId holds a non-empty Guid. A null EntityId or
                    // Guid.Empty both mean no booking uses the reference.
                    return response.EntityId.HasValue ? response.EntityId == Guid.Empty ? true : false : true;

                }


            }

            return true;

        }


    }

}
