/*
 * Holds a value that can be set right away or after a delay, where only the newest delayed request
 * is applied. Both update methods restart or stop one shared timer, and the timer's callback
 * copies the pending value into Value, which raises a change notification only when the value
 * actually differs.
 */
using System;
using System.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs
{
    public class DelayedUpdaterViewModel<T>: ViewModelBase, IDestructible
    {
        private T _value;
        private T _delayedValue;
        
        private readonly ITimer _timer;

        public DelayedUpdaterViewModel(ITimeProvider timeProvider)
        {
            _timer = timeProvider.CreateForegroundTimer(OnTimerElapsed);
        }

        public T Value
        {
            get => _value;
            private set
            {
                if (!Equals(_value, value))
                {
                    _value = value;
                    // Keeping the pending value equal to the current one means a later timer tick
                    // cannot bring back an older delayed value.
                    _delayedValue = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        public void UpdateValue(T newValue)
        {
            // Stops any pending delayed update first, so an immediate update cannot be overwritten
            // by an earlier delayed one.
            _timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            Value = newValue;
        }

        public void UpdateValueDelayed(T newValue, TimeSpan delay)
        {
            // Each call restarts the one-shot timer. For example, a call with 5 and a 2 s delay,
            // then a call with 7 and a 2 s delay one second later, leaves only 7, applied two
            // seconds after the second call.
            _timer.Change(delay, Timeout.InfiniteTimeSpan);
            _delayedValue = newValue;
        }

        private void OnTimerElapsed(object state)
        {
            Value = _delayedValue;
        }

        public void Destroy()
        {
            // Disposes the timer, so later update calls have no working timer to drive them.
            _timer?.Dispose();
        }
    }
}
