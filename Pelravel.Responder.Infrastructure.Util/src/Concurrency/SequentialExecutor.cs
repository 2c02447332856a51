/*
 * Runs queued work one item at a time. Any thread can enqueue synchronous or async actions, and a
 * single ExecuteQueued loop awaits each one to completion before it starts the next. The semaphore
 * count tracks the queue length, so the loop sleeps on the semaphore until work arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.Concurrency
{
    public class SequentialExecutor : IDisposable
    {
        private readonly ConcurrentQueue<Func<Task>> _taskQueue = new ConcurrentQueue<Func<Task>>();
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(0);

        // Overload to enqueue a Task-based action
        public void Enqueue(Func<Task> action)
        {
            _taskQueue.Enqueue(action);
            // Released only after the item is queued, so a woken consumer always finds an item
            // waiting.
            _semaphore.Release();
        }

        // Overload to enqueue a void action
        public void Enqueue(Action action)
        {
            Enqueue(() =>
            {
                action();
                return Task.CompletedTask;
            });
        }

        private async Task<Func<Task>> Dequeue(CancellationToken cancellationToken = default)
        {
            await _semaphore.WaitAsync(cancellationToken);
            _taskQueue.TryDequeue(out var action);
            return action;
        }

        // Method to process the queued actions sequentially
        public async Task ExecuteQueued(CancellationToken cancellationToken)
        {
            // The loop ends only by throwing, either when the wait is cancelled or when an action
            // throws an exception.
            while (true)
            {
                var action = await Dequeue(cancellationToken);
                await action();
            }
        }

        // Dispose resources
        public void Dispose()
        {
            _semaphore?.Dispose();
        }
    }
}
