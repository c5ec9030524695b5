// Replacement for Agatha.Castle.Container (Agatha is served by no registry): Agatha's
// IContainer over the Windsor container it is given.
using System;
using Agatha.Common.InversionOfControl;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace Agatha.Castle
{
    public class Container : IContainer
    {
        private readonly IWindsorContainer _windsorContainer;

        public Container(IWindsorContainer windsorContainer)
        {
            _windsorContainer = windsorContainer;
        }

        public void Register(Type componentType, Type implementationType, Lifestyle lifeStyle)
        {
            ComponentRegistration<object> registration = Component.For(componentType).ImplementedBy(implementationType);
            _windsorContainer.Register(lifeStyle == Lifestyle.Singleton ? registration.LifestyleSingleton() : registration.LifestyleTransient());
        }

        public TComponent Resolve<TComponent>()
        {
            return _windsorContainer.Resolve<TComponent>();
        }

        public void Release(object component)
        {
            _windsorContainer.Release(component);
        }
    }
}
