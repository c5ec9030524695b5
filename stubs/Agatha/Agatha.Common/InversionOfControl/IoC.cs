// Replacement for Agatha.Common.InversionOfControl (Agatha is served by no registry):
// the container Agatha resolves its parts from, set when a configuration is initialised.
using System;

namespace Agatha.Common.InversionOfControl
{
    public enum Lifestyle
    {
        Singleton,
        Transient
    }

    public interface IContainer
    {
        void Register(Type componentType, Type implementationType, Lifestyle lifeStyle);

        TComponent Resolve<TComponent>();

        void Release(object component);
    }

    public static class IoC
    {
        public static IContainer Container { get; set; }
    }
}
