// Replacement for Prism 4.1's Microsoft.Practices.Prism.Commands.DelegateCommand: a command without
// a parameter that calls the given delegates.
using System;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(
                o => executeMethod(),
                o => canExecuteMethod())
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException("executeMethod", "Neither the execute nor the can-execute delegate may be null.");
            }
        }

        /// <summary>
        /// Runs the execute delegate; CanExecute is not consulted.
        /// </summary>
        public void Execute()
        {
            this.Execute(null);
        }

        public bool CanExecute()
        {
            return this.CanExecute(null);
        }
    }
}
