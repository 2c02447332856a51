/*
 * Tests a group of small utilities: the parameterised factory registration, AwaitableItem, linked
 * cancellation tokens, the JSON settings and enum converter, file size and length formatting, the
 * notifying dictionary and keyboard shortcut labels. The nested Greeting, Status and Incident
 * types are the fixtures the factory and JSON tests work on.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Collections.Notifying;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.Util.Units;
using Xunit;

namespace Pelravel.Responder.Tests.Util;

public class UtilRulesTests
{
    /// <summary>
    /// Gets its value from Initialize after it is constructed, which is where the factory passes
    /// the parameter given to Create.
    /// </summary>
    public class Greeting : IParameterized<string>
    {
        public string? Name { get; private set; }

        public void Initialize(string parameter) => Name = parameter;
    }

    public enum Status { Unknown, Open }

    public class Incident
    {
        /// <summary>
        /// Required.Always makes a JSON object without Number fail to deserialise unless validation
        /// is skipped.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Number { get; set; } = "";

        public Status Status { get; set; }

        /// <summary>
        /// Typed as object so the test can check that date-like text is kept as a string rather
        /// than turned into a date.
        /// </summary>
        public object? Reported { get; set; }
    }

    [Fact]
    public void Registration_CreatesParameterizedServicesThroughTheFactory()
    {
        using var provider = new ServiceCollection()
            .AddUtilInfrastructureComponents()
            .AddTransient<Greeting>()
            .BuildServiceProvider();

        var greeting = provider.GetRequiredService<IParameterizedFactory>().Create<Greeting, string>("unit 12");

        Assert.Equal("unit 12", greeting.Name);
    }

    [Fact]
    public async Task AwaitableItem_ReleasesWaitersWhenSetAndFailsThemWhenCancelled()
    {
        var item = new AwaitableItem<int>();
        // Awaiting before any value is set leaves the task pending, Set completes it, and TrySet
        // then refuses a second value until Reset.
        var waiting = item.GetValueAsync(CancellationToken.None);
        Assert.False(waiting.IsCompleted);

        item.Set(7);
        Assert.Equal(7, await waiting);
        Assert.False(item.TrySet(8));

        item.Reset();
        var cancelled = item.GetValueAsync(CancellationToken.None);
        // Cancel fails a waiter that started after Reset with an OperationCanceledException or a
        // type derived from it.
        item.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => cancelled);
    }

    [Fact]
    public async Task AwaitableItem_GivesDefaultWhenTheTimeoutPasses()
    {
        var item = new AwaitableItem<string>();

        Assert.Null(await item.GetValueOrDefaultAsync(TimeSpan.FromMilliseconds(20)));
    }

    [Fact]
    public void LinkedToken_IsCancelledByEither_AndLetGoByTheLongLivedTokenOnceCancelled()
    {
        using var shutdown = new CancellationTokenSource();
        // The linking happens in a separate method that is never inlined, so no local in this
        // frame keeps the wait handle alive. After two collections with finalizers run in between,
        // the weak reference must be dead, so the long-lived token no longer holds the linked
        // source.
        var linkedWaitHandle = LinkToAnOperationAndCancelIt(shutdown.Token);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        Assert.False(linkedWaitHandle.IsAlive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference LinkToAnOperationAndCancelIt(CancellationToken shutdown)
    {
        using var operation = new CancellationTokenSource();
        var linked = shutdown.CreateTokenLinkedWith(operation.Token);
        // Reading WaitHandle creates the handle whose lifetime the weak reference tracks.
        var waitHandle = new WeakReference(linked.WaitHandle);
        Assert.False(linked.IsCancellationRequested);
        operation.Cancel();
        Assert.True(linked.IsCancellationRequested);
        return waitHandle;
    }

    [Fact]
    public void JsonSettings_WriteEnumNamesKeepDateTextAndEnforceRequiredUnlessSkipped()
    {
        var json = JsonSerialize.SerializeObjectToString(new Incident { Number = "24-1", Status = Status.Open });
        Assert.Contains("\"Status\":\"Open\"", json);

        var read = JsonSerialize.DeserializeObject<Incident>("{\"Number\":\"1\",\"Reported\":\"2024-03-05T10:00:00Z\"}");
        // The date text comes back unchanged because these settings do not turn date strings into
        // date values.
        Assert.Equal("2024-03-05T10:00:00Z", read!.Reported);

        Assert.Throws<JsonSerializationException>(() => JsonSerialize.DeserializeObject<Incident>("{}"));
        Assert.NotNull(JsonSerialize.DeserializeObject<Incident>("{}", skipRequiredPropertyValidation: true));
    }

    [Fact]
    public void DefaultingEnumConverter_ReadsUnknownNamesAsTheDefault()
    {
        var settings = new JsonSerializerSettings { Converters = { new DefaultingEnumConverter<Status>() } };

        // Closed is not a Status name, so the converter falls back to the default value, Unknown.
        Assert.Equal(Status.Unknown, JsonConvert.DeserializeObject<Incident>("{\"Number\":\"1\",\"Status\":\"Closed\"}", settings)!.Status);
    }

    [Fact]
    public void FileSize_ShowsTheLargestUnitAboveOne()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // 1,536,000 bytes divided by 1,000,000 is 1.536, shown as 1.54 MB, while 999 stays in
            // bytes and still gets two decimals.
            Assert.Equal("1.54 MB", FileSize.FromBytes(1_536_000L).ToString());
            Assert.Equal("999.00 bytes", FileSize.FromBytes(999L).ToString());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Length_FormatsFeetAndInchesAndBritishCentimetres()
    {
        // 70 inches is 5 feet and 10 inches.
        Assert.Equal("5' 10\"", new Length(70, Length.UnitType.Inches).ToStringFeetAndInches());

        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            // 1.725 metres is 172.50 centimetres, with the British spelling under en-GB.
            Assert.Equal("172.50 centimetres", new Length(1.725, Length.UnitType.Meters).ToStringCentimeters());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void NotifyingDictionary_RaisesEventsForAddsOverwritesAndRemoves()
    {
        var dictionary = new NotifyingDictionary<string, int>();
        var changes = new List<IItemsChangedEventArgs<int>>();
        dictionary.SubscribeToValueChanges(changes.Add);

        dictionary["a"] = 1;
        dictionary["a"] = 2;
        dictionary.Remove("a");

        // Overwriting a key raises a removal of the old value and then an addition of the new one,
        // so three changes give four events.
        Assert.Equal(4, changes.Count);
        Assert.Equal([1], changes[0].Added);
        Assert.Equal([1], changes[1].Removed);
        Assert.Equal([2], changes[2].Added);
        Assert.Equal([2], changes[3].Removed);
        Assert.Empty(dictionary);
    }

    [Fact]
    public void Shortcuts_HaveGestureDefinitionsAndFriendlyKeyLabels()
    {
        Assert.All(Enum.GetValues<CommonShortcut>(), shortcut => Assert.False(string.IsNullOrEmpty(shortcut.GetGestureDefinition())));

        // OemPlus is shown as = and D1 as 1.
        Assert.Equal("Ctrl+=+1", "Ctrl+OemPlus+D1".GetFriendlyShortcutString());
    }
}
