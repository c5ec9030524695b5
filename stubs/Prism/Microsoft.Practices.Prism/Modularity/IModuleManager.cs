// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.IModuleManager and
// LoadModuleCompletedEventArgs.
using System;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleManager
    {
        /// <summary>
        /// Initializes every module of the catalog whose mode is WhenAvailable.
        /// </summary>
        void Run();

        /// <summary>
        /// Initializes the named module, if it is not yet initialized.
        /// </summary>
        void LoadModule(string moduleName);

        /// <summary>
        /// Raised after each module has been initialized.
        /// </summary>
        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null)
            {
                throw new ArgumentNullException("moduleInfo");
            }

            this.ModuleInfo = moduleInfo;
        }

        public ModuleInfo ModuleInfo { get; private set; }
    }
}
