using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Global.Context;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Media;
using Pelravel.Responder.Tests.ViewModels;

namespace Pelravel.Responder.Tests.Records;

/// <summary>
/// The records screens as AddRecordsViewModelComponents registers them, with the app's and the
/// data model's view models, on the view-model infrastructure and over the records services of
/// <see cref="RecordsTestHost"/> (the gateway answered by its handler). What WPF, Windows or other
/// parts hand in stands in a fake: the dispatcher runs work inline, foreground timers run on the
/// thread pool, collection views keep their source, images, capture, the clipboard, presence and
/// CAD folders are empty, forms and full notes are enabled, and the officer is signed in.
/// </summary>
internal sealed class RecordsViewModelTestHost : IAsyncDisposable
{
    private readonly RecordsTestHost _records;

    public RecordsViewModelTestHost(string root, Gateway gateway)
    {
        _records = new RecordsTestHost(root, gateway, services => services
            .AddViewModelInfrastructureComponents()
            .AddDataModelViewModelComponents()
            .AddAppViewModelComponents()
            .AddRecordsViewModelComponents()
            .Replace(ServiceDescriptor.Singleton<ITimeProvider>(new NoDispatcherTimeProvider()))
            .AddSingleton<IUiDispatchService, ViewModelTestHost.InlineDispatchService>()
            .AddSingleton(Fake.Of<IClipboardManager>())
            .AddSingleton(Fake.Of<INativeDialogService>())
            .AddSingleton(Fake.Of<IAudioService>())
            .AddSingleton(Fake.Of<Infrastructure.Platform.Notifications.INotificationService>())
            .AddSingleton(Fake.Of<IImageSourceProvider>())
            .AddSingleton(Fake.Of<Core.Media.Capture.File.IFileMediaCaptureService>())
            .AddSingleton(Fake.Of<IPresenceService>())
            .AddSingleton(Fake.Of<IFeatureService>(null, ("GetEnabledNoteType", NoteType.FullNote), ("IsFormsEnabled", true)))
            .AddSingleton(Fake.Of<IFeatureShortcutService>())
            .AddSingleton(Fake.Of<ILoginManager>(null, ("State", LoginState.LoggedIn)))
            .AddSingleton(Fake.Of<IOfflineBannerViewModel>())
            .AddSingleton(Fake.Of<IIncidentFolderService>(null, ("GetAssociatedFolders", new List<IIncidentFolder>())))
            .AddSingleton(Fake.Of<Core.Preferences.ViewModels.LightDarkMode.ILightDarkModeViewModel>())
            .AddSingleton(Fake.Of<ICollectionViewManager>(null,
                ("GetListView", (Func<object?[], object?>)(args => View(args[0]!))),
                ("GetDefaultView", (Func<object?[], object?>)(args => View(args[0]!))))));
    }

    public T Get<T>() where T : notnull => _records.Get<T>();

    public IRegionCollection Regions => Get<INavigationService>().RegionCollection;

    /// <summary>
    /// Signs in and opens the records main screen in the main window's region, as its menu entry
    /// does; the screen adds the workspace region and shows the workspace there.
    /// </summary>
    public async Task StartAsync()
    {
        await _records.SignInAsync();
        Regions.AddMultiRegionByName("MainRegion");
        await Get<INavigationService>().NavigateMainAsync();
    }

    public ValueTask DisposeAsync() => _records.DisposeAsync();

    private static IListCollectionView View(object source) => Fake.Of<IListCollectionView>(null,
        ("SourceCollection", source),
        ("SortDescriptions", new ObservableCollection<SortDescription>()),
        ("GroupDescriptions", new ObservableCollection<PropertyGroupDescription>()),
        ("GetEnumerator", (Func<object?[], object?>)(_ => ((System.Collections.IEnumerable)source).GetEnumerator())));

    /// <summary>The clock of the program, whose foreground timers (a WPF dispatcher's) run on the thread pool.</summary>
    private sealed class NoDispatcherTimeProvider : ITimeProvider
    {
        private static readonly TimeProvider s_system = TimeProvider.System;
        public TimeZoneInfo LocalTimeZone => s_system.LocalTimeZone;
        public long TimestampFrequency => s_system.TimestampFrequency;
        public DateTimeOffset GetLocalNow() => s_system.GetLocalNow();
        public DateTimeOffset GetUtcNow() => s_system.GetUtcNow();
        public long GetTimestamp() => s_system.GetTimestamp();
        public TimeSpan GetElapsedTime(long startingTimestamp) => s_system.GetElapsedTime(startingTimestamp);
        public TimeSpan GetElapsedTime(long startingTimestamp, long endingTimestamp) => s_system.GetElapsedTime(startingTimestamp, endingTimestamp);
        public ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period) =>
            s_system.CreateTimer(callback, state, dueTime, period);
        public ITimer CreateForegroundTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Low) =>
            s_system.CreateTimer(callback, state, dueTime, period);
        public Task Delay(TimeSpan duration, CancellationToken cancellationToken) => Task.Delay(duration, s_system, cancellationToken);
        public Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout) => task.WaitAsync(timeout);
    }
}
