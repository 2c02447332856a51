/*
 * Tests of policy subscriptions created by the subscription factory over the demo source, plus the
 * recorder. A recording Handler stands in for the subscriber. The tests check which moves are
 * passed on under the distance rule and the minimum interval, the final update given at
 * unsubscribe, and the silence while nobody is signed in. Timing matters: several tests await the
 * next handler call and then use fixed delays to let queued work finish or to show that nothing
 * more arrives.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Xunit;
using static Pelravel.Responder.Tests.LocationServices.LocationServicesTestHost;

namespace Pelravel.Responder.Tests.LocationServices;

public class LocationSubscriptionTests
{
    /// <summary>
    /// Records each call and signals a waiter. Calls can arrive from the subscription's own
    /// threads, so the list is appended under a lock.
    /// </summary>
    private sealed class Handler : ILocationSubscriptionHandler
    {
        /// <summary>
        /// Continuations run asynchronously, so a test awaiting this task does not resume inline on
        /// the thread that called HandleAsync.
        /// </summary>
        private TaskCompletionSource _next = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public List<(bool IsUpdate, ILocation Location, SubscriptionTrigger Trigger)> Calls { get; } = [];

        public Task<bool> HandleAsync(bool isLocationUpdate, ILocation currentLocation, SubscriptionTrigger triggerType, CancellationToken cancellationToken)
        {
            lock (Calls)
            {
                Calls.Add((isLocationUpdate, currentLocation, triggerType));
            }

            // TrySetResult tolerates several calls before the next reset; NextAsync only waits for
            // at least one call since the previous reset.
            _next.TrySetResult();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Waits up to 10 seconds for a call, then arms a new completion source for the following
        /// one.
        /// </summary>
        public async Task NextAsync()
        {
            await _next.Task.WaitAsync(TimeSpan.FromSeconds(10));
            _next = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }

    /// <summary>
    /// The demo source is selected before any test position is set, so every position set later is
    /// forwarded to subscriptions.
    /// </summary>
    private static async Task<(ServiceProvider Provider, IDemoLocationSource Demo)> CreateWithDemoSourceAsync(bool signedIn = true)
    {
        var provider = await CreateAsync(signedIn);
        await provider.GetRequiredService<ILocationService>().SetSourceAsync(LocationSourceType.SimulatedDemo);
        return (provider, provider.GetRequiredService<IDemoLocationSource>());
    }

    [Fact]
    public async Task Subscription_PassesOnMovesOfAtLeastItsDistance_AndAFinalUpdateWhenStopped()
    {
        var (provider, demo) = await CreateWithDemoSourceAsync();
        await using var _ = provider;
        var handler = new Handler();
        var start = At(51.5, -0.12);
        demo.SetDemoLocation(start);

        var subscription = provider.GetRequiredService<ILocationSubscriptionFactory>()
            .CreateNewPolicySubscription(handler, cadence: null, distance: 100, minimumInterval: 0, emergencyCadence: null);
        // The first call is the starting position, passed on with the ManualHere trigger.
        await handler.NextAsync();
        await Task.Delay(50); // a move read in the same clock tick as the last update waits for the send timer

        // The 45 m move is under the 100 m distance, so on its own it is not passed on.
        demo.SetDemoLocation(At(51.5004, -0.12)); // about 45 m
        var farther = At(51.5010, -0.12); // about 110 m
        // About 110 m from the start position, this move reaches the distance and is passed on
        // with the Distance trigger.
        demo.SetDemoLocation(farther);
        await handler.NextAsync();
        await Task.Delay(200); // lets the update of the 45 m move, still queued, run before the stop

        // Unsubscribing passes the last position, farther, once more as a SentUpdateRequest.
        await subscription.TryGetLastAndUnsubscribeAsync(CancellationToken.None);
        // A move of about 11 km after the stop must produce no call; the 200 ms delay gives it
        // time to show up if it did.
        demo.SetDemoLocation(At(51.6, -0.12));
        await Task.Delay(200);

        Assert.Equal(
            [(true, start, SubscriptionTrigger.ManualHere), (true, farther, SubscriptionTrigger.Distance), (true, farther, SubscriptionTrigger.SentUpdateRequest)],
            handler.Calls.Select(c => (c.IsUpdate, c.Location, c.Trigger)));
    }

    [Fact]
    public async Task AMoveWithinTheMinimumInterval_IsPassedOnOnceWhenTheIntervalEnds()
    {
        var (provider, demo) = await CreateWithDemoSourceAsync();
        await using var _ = provider;
        var handler = new Handler();
        demo.SetDemoLocation(At(51.5, -0.12));

        // With a minimum interval of 1, the 110 m move comes right after the first update, inside
        // the interval.
        provider.GetRequiredService<ILocationSubscriptionFactory>()
            .CreateNewPolicySubscription(handler, cadence: null, distance: 100, minimumInterval: 1, emergencyCadence: null);
        await handler.NextAsync();
        demo.SetDemoLocation(At(51.5010, -0.12)); // about 110 m
        await handler.NextAsync();
        // Waiting 1.5 s outlasts the interval, and the assertion shows the move was passed on only
        // once.
        await Task.Delay(1500);

        Assert.Equal([SubscriptionTrigger.ManualHere, SubscriptionTrigger.Distance], handler.Calls.Select(c => c.Trigger));
    }

    [Fact]
    public async Task Subscription_PassesNothingOnWhileNoUserIsSignedIn()
    {
        var (provider, demo) = await CreateWithDemoSourceAsync(signedIn: false);
        await using var _ = provider;
        var handler = new Handler();
        demo.SetDemoLocation(At(51.5, -0.12));

        // A distance of 1 lets any move qualify, so the absence of calls comes from there being no
        // signed-in user. Even an explicit ProcessLastKnownLocationAsync passes nothing on.
        var subscription = provider.GetRequiredService<ILocationSubscriptionFactory>()
            .CreateNewPolicySubscription(handler, cadence: null, distance: 1, minimumInterval: 0, emergencyCadence: null);
        demo.SetDemoLocation(At(51.6, -0.12));
        await subscription.ProcessLastKnownLocationAsync(CancellationToken.None);
        await Task.Delay(200);

        Assert.Empty(handler.Calls);
    }

    [Fact]
    public async Task Recorder_ReturnsThePositionsPassedBetweenStartAndStop()
    {
        var (provider, demo) = await CreateWithDemoSourceAsync();
        await using var _ = provider;
        var recorder = provider.GetRequiredService<ILocationServiceRecorder>();
        var start = At(51.5, -0.12);
        demo.SetDemoLocation(start);

        // The position current at Start is recorded first; the move after the 200 ms delay is
        // recorded second, and StopAsync returns both in that order.
        recorder.Start();
        await Task.Delay(200);
        var end = At(51.5010, -0.12);
        demo.SetDemoLocation(end);
        var recorded = await recorder.StopAsync();

        Assert.Equal([start, end], recorded);
    }
}
