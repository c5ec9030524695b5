/*
 * Castle Windsor installer that registers each type in this assembly implementing
 * FluentValidation's IValidator<> under that interface, so a validator is resolved by asking the
 * container for the validator interface of a type.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using FluentValidation;
using SyvaVan.Common.Requests;

namespace SyvaVan.Common.Installers
{
    public sealed class ValidationInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Types.FromThisAssembly scans only the assembly holding this installer, so validators
            // defined elsewhere are not picked up.
            container.Register(Types.FromThisAssembly().BasedOn(typeof(IValidator<>)).WithService.FromInterface());
        }
    }
}
