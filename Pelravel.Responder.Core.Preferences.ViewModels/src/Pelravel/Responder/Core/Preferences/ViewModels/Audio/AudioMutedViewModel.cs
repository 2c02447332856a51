/*
 * Tracks whether audio is muted, applying the saved value when preferences load and flipping it on
 * Toggle.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Preferences.ViewModels.Audio;

public class AudioMutedViewModel : BaseViewModel, IAudioMutedViewModel
{
	private readonly IUserPreferencesService _userPreferencesService;
	private readonly IUiDispatchService _uiDispatchService;
	private readonly IUiContext _uiContext;
	private bool _isAudioMuted;

	public event EventHandler AudioMutedChanged;

	public AudioMutedViewModel(
		IUserPreferencesService userPreferencesService,
		IUiDispatchService uiDispatchService,
		IUiContext uiContext)
	{
		_userPreferencesService = userPreferencesService;
		_uiDispatchService = uiDispatchService;
		_uiContext = uiContext;
		_userPreferencesService.UserPreferencesLoaded += UserPreferencesOnUserPreferencesLoaded;
	}

	private void UserPreferencesOnUserPreferencesLoaded(object sender, IPreferences e)
	{
		_ = _uiDispatchService.InvokeAsync(() => IsAudioMuted = e.IsAudioMuted);
	}

	public bool IsAudioMuted
	{
		get => _isAudioMuted;
		private set
		{
			// Only a real change fans out: the preference is stored, the audio and notification
			// services are muted or unmuted together, and AudioMutedChanged is raised once both
			// are in step. Because the field starts false, a loaded unmuted preference leaves both
			// services untouched.
			if (SetProperty(ref _isAudioMuted, value))
			{
				_userPreferencesService.UpdateAudioMutedPreference(_isAudioMuted);
				_uiContext.AudioService.IsMuted = _isAudioMuted;
				_uiContext.NotificationService.IsMuted = _isAudioMuted;
				AudioMutedChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public void Toggle()
	{
		IsAudioMuted = !IsAudioMuted;
	}
}
