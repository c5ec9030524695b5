// Replacement for Prism 4.1's Microsoft.Practices.Prism.Commands.DelegateCommand<T>: a command whose
// parameter is passed, cast to T, to the given delegates.
using System;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        /// <summary>
        /// Any T is accepted here, unlike Prism 4.1, which throws InvalidCastException when T is a
        /// non-nullable value type.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(
                o => executeMethod((T)o),
                o => canExecuteMethod((T)o))
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException("executeMethod", "Neither the execute nor the can-execute delegate may be null.");
            }
        }

        public void Execute(T parameter)
        {
            base.Execute(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }
    }
}
