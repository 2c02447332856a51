/*
 * Command that starts an asynchronous task from a factory when executed; Execute returns without
 * waiting for the task to finish.
 */
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command
{
    public class AsyncActionCommand : ActionCommandBase
    {
        private readonly Func<Task> _executeTaskCreator;

        public AsyncActionCommand(Func<Task> executeTaskCreator) : this(executeTaskCreator, null)
        {
        }

        public AsyncActionCommand(Func<Task> executeTaskCreator, Func<bool> canExecuteFunc) : base(canExecuteFunc)
        {
            _executeTaskCreator = executeTaskCreator;
        }

        public override void Execute(object parameter)
        {
            // The task is not awaited, so Execute can return while the work is still running.
            ExecuteAsync(parameter);
        }

        protected async Task ExecuteAsync(object parameter)
        {
            await _executeTaskCreator();
        }
    }
}
