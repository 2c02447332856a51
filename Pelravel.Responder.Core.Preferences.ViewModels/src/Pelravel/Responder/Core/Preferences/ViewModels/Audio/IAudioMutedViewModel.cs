/*
 * Read-only view of the mute state, with a toggle and a change event.
 */
namespace Pelravel.Responder.Core.Preferences.ViewModels.Audio;

public interface IAudioMutedViewModel
{
	event EventHandler AudioMutedChanged;
	bool IsAudioMuted { get; }
	void Toggle();
}
