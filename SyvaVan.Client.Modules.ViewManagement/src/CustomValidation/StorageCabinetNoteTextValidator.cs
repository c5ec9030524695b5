/*
 * Rejects a machine note whose description already belongs to another storage-cabinet note, as a
 * FluentValidation property rule exported through MEF under its interface. The importing
 * constructor keeps the dispatcher service. Each call to IsValid sends one lookup by text and the
 * StorageCabinet note type, then compares the found note's Id with the note being validated.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.CustomValidation
{
    [Export(typeof (IStorageCabinetNoteTextValidator))]
    public class StorageCabinetNoteTextValidator : PropertyValidator, IStorageCabinetNoteTextValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public StorageCabinetNoteTextValidator(ISyncDispatcherService dispatcherService)
            : base("The entered text is already used")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a MachineNoteFullDTO root is checked; any other root, a null item or an empty
            // description returns true.
            var parentContext = context.ParentContext as ValidationContext<MachineNoteFullDTO>;

            if (parentContext != null)
            {
                var item = parentContext.InstanceToValidate;

                if (item != null && !string.IsNullOrEmpty(item.Description))
                {
                    var response = _dispatcherService.DispatchRequest<GetMachineNoteByTextRequest, MachineNoteResponse>(
                        new GetMachineNoteByTextRequest
                        {
                            NoteText = item.Description,
                            MachineNoteType = MachineNoteTypeEnum.StorageCabinet
                        });

                    // Passes if no note matches, if the match has the same Id as the note being
                    // edited, or if its Id is empty; a new note Id A colliding with stored note Id
                    // B fails.
                    return response.Entity == null || response.Entity.Id == item.Id ||
                           response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }
    }
}
