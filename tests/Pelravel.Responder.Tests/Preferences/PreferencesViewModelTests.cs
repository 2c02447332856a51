using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.ViewModels.Audio;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Core.Preferences.ViewModels.NavBar;
using Pelravel.Responder.Core.Preferences.ViewModels.Scaling;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using ILightDarkModeService = Pelravel.Responder.Infrastructure.ViewModels.DarkMode.ILightDarkModeService;
using Xunit;
using static Pelravel.Responder.Tests.Preferences.PreferencesTestHost;

namespace Pelravel.Responder.Tests.Preferences;

/// <summary>
/// The preference view models on the preferences service. What Windows hands in (the theme swap,
/// sounds, toasts) and the feature flags of Core.Configuration are replaced by switches.
/// </summary>
public sealed class PreferencesViewModelTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-preferences-").FullName;
    /// <summary>
    /// Shared by all runs of one test, so the request sequence can be checked after both runs.
    /// </summary>
    private readonly Theme _theme = new();

    public void Dispose() => Directory.Delete(_root, true);

    private PreferencesTestHost Run(Action<IServiceCollection>? configure = null) =>
        new(_root, services =>
        {
            // Adds the view models and puts the recording theme in place of the theme service.
            services.AddPreferencesViewModelComponents().AddSingleton<ILightDarkModeService>(_theme);
            configure?.Invoke(services);
        });

    [Fact]
    public async Task Dark_mode_swaps_the_theme_and_is_restored_at_the_next_start()
    {
        await using (var run = Run())
        {
            // Resolved before StartAsync, so the view model already exists when global storage
            // loads.
            var mode = run.Get<ILightDarkModeViewModel>();
            await run.StartAsync();
            await run.SignInAsync("alice");

            mode.Toggle();

            Assert.False(mode.IsLightModeSelected);
            await SavedAsync(run.Get<IGlobalUserPreferencesRepository>(), p => !p.IsLightMode);
        }

        await using (var run = Run())
        {
            var mode = run.Get<ILightDarkModeViewModel>();
            await run.StartAsync();
            Assert.False(mode.IsLightModeSelected);
        }
        // Read in order: the light theme applied in the first run, the dark theme from the toggle,
        // and the dark theme restored at the start of the second run.
        Assert.Equal([true, false, false], _theme.Requests);
    }

    [Fact]
    public async Task A_theme_that_fails_to_swap_leaves_the_mode_as_it_was()
    {
        await using var run = Run();
        var mode = run.Get<ILightDarkModeViewModel>();
        await run.StartAsync();
        // Set after start, so the startup request succeeds and only the toggle's request fails.
        _theme.Fails = true;

        mode.Toggle();

        Assert.True(mode.IsLightModeSelected);
        // The failed swap left the stored preference light as well.
        Assert.True(run.User.GetUserPreferences().IsLightMode);
    }

    [Fact]
    public async Task Zooming_steps_through_the_scale_factors_and_is_kept()
    {
        await using (var run = Run())
        {
            var zoom = run.Get<AppScaleViewModel>();
            await run.StartAsync();
            await run.SignInAsync("alice");

            // The factors used below are 0.67, 0.75, 1.0, 1.1, 1.25 and 1.5: zooming in from 1.0
            // gives 1.1, and zooming out twice gives 1.0 and then 0.75.
            zoom.ZoomInCommand.Execute(null);
            Assert.Equal("110%", zoom.ScalePercentage);
            zoom.ZoomOutCommand.Execute(null);
            zoom.ZoomOutCommand.Execute(null);

            Assert.Equal(0.75, zoom.Scale);
            await SavedAsync(run.Get<IUserPreferencesRepository>(), p => p.ApplicationScale == 0.75);
        }

        await using (var run = Run())
        {
            var zoom = run.Get<AppScaleViewModel>();
            await run.StartAsync();
            await run.SignInAsync("alice");
            Assert.Equal(0.75, zoom.Scale);
            zoom.ResetZoomCommand.Execute(null);
            // Reset brings the stored scale back to 1.
            Assert.Equal(1, run.User.GetUserPreferences().ApplicationScale);
        }
    }

    [Theory]
    [InlineData(1.5, 1, 1.5)]
    [InlineData(0.8, 1, 1.0)]
    public void A_zoom_step_past_the_last_factor_stays_and_one_from_off_the_list_resets_to_1(double scale, int step, double expected)
    {
        // 1.5 is the last factor, so a step of +1 stays at 1.5. 0.8 is not in the list, so it
        // resets to 1.0.
        Assert.Equal(expected, AppScaleExtensions.GetNextScale([0.67, 0.75, 1.0, 1.1, 1.25, 1.5], scale, step));
    }

    [Theory]
    [InlineData(2.0, 1.5)]
    [InlineData(0.5, 0.67)]
    public void A_scale_is_held_within_the_factors(double scale, double expected)
    {
        // Out-of-range scales are clamped to the nearest end: 2.0 gives 1.5 and 0.5 gives 0.67.
        Assert.Equal(expected, AppScaleExtensions.CoerceScale([0.67, 0.75, 1.0, 1.1, 1.25, 1.5], scale));
    }

    [Fact]
    public async Task Muting_silences_sounds_and_toasts_and_is_kept()
    {
        // Two separate instances, so the test checks that each service was muted on its own.
        var sounds = new Mute();
        var toasts = new Mute();
        await using var run = Run(services => services.AddSingleton<IAudioService>(sounds).AddSingleton<INotificationService>(toasts));
        var muted = run.Get<IAudioMutedViewModel>();
        await run.StartAsync();
        await run.SignInAsync("alice");

        muted.Toggle();

        Assert.True(muted.IsAudioMuted);
        Assert.True(sounds.IsMuted && toasts.IsMuted);
        await SavedAsync(run.Get<IUserPreferencesRepository>(), p => p.IsAudioMuted);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task The_navigation_bar_moves_only_where_its_menu_item_is_enabled(bool enabled)
    {
        // DispatchProxy.Create returns an instance of Features that implements IFeatureService.
        // Casting through object reaches the flag. Asking for any other member throws
        // NotSupportedException and fails the test.
        var features = DispatchProxy.Create<IFeatureService, Features>();
        ((Features)(object)features).NavBarPositionMenuItemEnabled = enabled;
        await using var run = Run(services => services.AddSingleton(features));
        var navigationBar = run.Get<INavigationBarPositionViewModel>();
        await run.StartAsync();
        await run.SignInAsync("alice");
        NavBarPosition? announced = null;
        navigationBar.NavBarPositionUpdated += (_, position) => announced = position;

        // The position was Right before this, so when the menu item is disabled it stays Right and
        // no event is raised.
        navigationBar.Position = NavBarPosition.Left;

        var expected = enabled ? NavBarPosition.Left : NavBarPosition.Right;
        Assert.Equal(expected, navigationBar.Position);
        Assert.Equal(enabled ? NavBarPosition.Left : null, announced);
        Assert.Equal(expected, run.User.GetUserPreferences().Position);
    }

    private sealed class Theme : ILightDarkModeService
    {
        public bool Fails { get; set; }
        public List<bool> Requests { get; } = [];

        /// <summary>
        /// Every request is recorded, including failed ones; the swap reports false while Fails is
        /// set.
        /// </summary>
        public bool TryUpdateApplicationResources(bool isLightMode)
        {
            Requests.Add(isLightMode);
            return !Fails;
        }
    }

    private sealed class Mute : IAudioService, INotificationService
    {
        public bool IsMuted { get; set; }
        public void Play(Uri uri) { }
        /// <summary>
        /// These tests never build URIs, so the builders throw.
        /// </summary>
        public Uri BuildMsAppxUri(string fileName) => throw new NotSupportedException();
        public Uri BuildPackUri(string fileName) => throw new NotSupportedException();
        public void DisplayToast(NativeToastConfig toast) { }
        public void CloseAllWithGroupKey(string groupKey) { }
    }

    /// <summary>
    /// Not sealed, because DispatchProxy.Create derives its proxy type from this class.
    /// </summary>
    public class Features : DispatchProxy
    {
        public bool NavBarPositionMenuItemEnabled { get; set; }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            targetMethod?.Name == nameof(IFeatureService.IsNavBarPositionMenuItemEnabled)
                ? NavBarPositionMenuItemEnabled
                : throw new NotSupportedException(targetMethod?.Name);
    }
}
