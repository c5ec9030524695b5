// Replacement for Prism 4.1's Microsoft.Practices.Prism.IActiveAware.
using System;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// An object that can be switched active and inactive (view models, commands).
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
