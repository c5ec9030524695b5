// Replacement for Prism 4.1's Microsoft.Practices.Prism.Commands.DelegateCommandBase: the ICommand
// part shared by DelegateCommand and DelegateCommand<T>.
using System;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private readonly Action<object> executeMethod;
        private readonly Func<object, bool> canExecuteMethod;
        private readonly SynchronizationContext synchronizationContext;
        private readonly int creatingThreadId;
        private bool isActive;

        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
            // Handlers (bound controls) belong to the thread that made the command; a raise from
            // another thread is posted back to it when that thread has a synchronization context.
            this.synchronizationContext = SynchronizationContext.Current;
            this.creatingThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Raised only by RaiseCanExecuteChanged; CanExecute is not re-queried otherwise.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                if (this.isActive != value)
                {
                    this.isActive = value;
                    var handler = this.IsActiveChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        public void RaiseCanExecuteChanged()
        {
            if (this.synchronizationContext != null && Thread.CurrentThread.ManagedThreadId != this.creatingThreadId)
            {
                this.synchronizationContext.Post(state => this.OnCanExecuteChanged(), null);
            }
            else
            {
                this.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Handlers are held by strong references here, while Prism 4.1 keeps CanExecuteChanged
        /// subscribers as weak references.
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            var handler = this.CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return this.CanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            this.Execute(parameter);
        }

        /// <summary>
        /// Public here, while Prism 4.1 declares this and Execute(object) protected, so callers can
        /// pass an untyped parameter past the typed overloads.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.canExecuteMethod(parameter);
        }

        public void Execute(object parameter)
        {
            this.executeMethod(parameter);
        }
    }
}
