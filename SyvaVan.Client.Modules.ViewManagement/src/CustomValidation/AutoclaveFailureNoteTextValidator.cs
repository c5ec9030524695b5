/*
 * Rejects a machine note whose description already belongs to another autoclave-failure note, as a
 * FluentValidation property rule. MEF builds it through the importing constructor with the
 * dispatcher service. Each validation then sends one lookup by text and note type and compares the
 * returned note's Id with the Id of the note being checked.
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

namespace SyvaVan.Client.Modules.ViewManagement.CustomValidation
{
    [Export(typeof (IAutoclaveFailureNoteTextValidator))]
    public class AutoclaveFailureNoteTextValidator : PropertyValidator, IAutoclaveFailureNoteTextValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public AutoclaveFailureNoteTextValidator(ISyncDispatcherService dispatcherService)
            : base("The entered text is already used")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Any root other than a MachineNoteFullDTO passes unchecked, and so does a null item
            // or an empty description.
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
                            MachineNoteType = MachineNoteTypeEnum.AutoclaveFailure
                        });

                    // Valid if nothing matches, if the match is this same note being edited, or if
                    // the match's Id is empty; a new note with Id A whose text is held by stored
                    // note B fails with the base message.
                    return response.Entity == null || response.Entity.Id == item.Id ||
                           response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }
    }
}
