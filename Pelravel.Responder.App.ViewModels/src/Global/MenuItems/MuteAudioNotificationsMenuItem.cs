/*
 * Shows a checkable main-menu entry that mirrors and toggles the shared audio-muted state.
 * Choosing it only asks the audio view model to toggle, and the check mark then follows that view
 * model's change event, so a mute made from anywhere else shows here too. The subscription lasts
 * only from Activate to Deactivate.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class MuteAudioNotificationsMenuItem : MainMenuItemViewModel
{
    private readonly IAudioMutedViewModel _audioMutedViewModel;

    public MuteAudioNotificationsMenuItem(
        ILogger<MuteAudioNotificationsMenuItem> logger,
        IUiContext uiContext,
        IAudioMutedViewModel audioMutedViewModel) : base(logger, uiContext, Resources.App_MuteNotificationSound, true)
    {
        _audioMutedViewModel = audioMutedViewModel;
    }

    public override string AutomationId => @"MainMenuMuteAudioNotifications";

    public override void Activate()
    {
        base.Activate();

        // Syncs the check mark before subscribing, so the entry is correct even if no change event
        // arrives while it is active.
        UpdateIsChecked();
        _audioMutedViewModel.AudioMutedChanged += OnAudioMutedChanged;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _audioMutedViewModel.AudioMutedChanged -= OnAudioMutedChanged;
    }

    public override void ExecuteCommand() => Toggle();

    private void Toggle() => _audioMutedViewModel.Toggle();

    private void OnAudioMutedChanged(object? sender, EventArgs e)
    {
        // Routes the update through the UI dispatcher rather than setting IsChecked on whatever
        // thread raised the event.
        _uiContext.DispatchService.InvokeAsync(UpdateIsChecked);
    }
    
    private void UpdateIsChecked()
    {
        IsChecked = _audioMutedViewModel.IsAudioMuted;
    }
}
