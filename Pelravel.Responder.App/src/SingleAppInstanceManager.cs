/*
 * Uses a named auto-reset event to detect a running instance. The first caller creates the event,
 * starts a long-running task that runs the callback whenever the event is set, and gets true. Any
 * later caller sets the event and gets false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App
{
    public static class SingleAppInstanceManager
    {
        private const string _waitHandleName
            = "Pelravel.Responder.App:WaitHandle:ad31d342-edc1-44ce-b89a-1f5a8a1d7d2f";

        public static bool TryInitializeSingleInstance(Action processInvocationFromOtherInstance)
        {
            EventWaitHandle waitHandle
                = new EventWaitHandle(false, EventResetMode.AutoReset, _waitHandleName, out bool createdNew);

            if (createdNew)
            {
                new Task(()
                        =>
                        {
                            // With AutoReset, each Set releases one wait and resets the event, so
                            // each later launch produces one callback.
                            while (waitHandle.WaitOne())
                            {
                                processInvocationFromOtherInstance.Invoke();
                            }
                        },
                        TaskCreationOptions.LongRunning)
                    .Start();

                return true;
            }

            waitHandle.Set();
            return false;
        }
    }
}
