using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.Views.Commands;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// WPF Custom Control for playing video media.
/// The <see cref="VideoPlayer"/> handles loading of video files using
/// the <see cref="System.Windows.Controls.MediaElement"/> and exposes a number of properties that better integrate the 
/// player with the Template Nexus application.
/// </summary>
public class VideoPlayer : Control
{
    /// <summary>
    /// The interval to seek backwards and forwards by when executing the corresponding commands.
    /// </summary>
    private static readonly TimeSpan s_moveTime = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The interval to hide controls after display.
    /// </summary>
    private static readonly TimeSpan s_controlHideTime = TimeSpan.FromSeconds(3);
    
    /// <summary>
    /// The interval between position updates from the player. Position updates are used to 
    /// feedback to the UI the progress being made with playback.
    /// </summary>
    private static readonly TimeSpan s_scrubUpdateTime = TimeSpan.FromMilliseconds(200);
    
    /// <summary>
    /// The media element contained by the control, and which is responsible for the actual playback.
    /// </summary>
    private MediaElement _mediaElement;

    /// <summary>
    /// The visual placeholder that is displayed while loading or buffering the video.
    /// </summary>
    private FrameworkElement _placeholder;

    /// <summary>
    /// A timer responsible for sending real-time updates of the position property back to the view model.
    /// </summary>
    private readonly DispatcherTimer _scrubTimer;

    /// <summary>
    /// A timer responsible for hiding the control bar from the view, such that the video can display without distraction and
    /// so the user can still be informed of how far through the video they are.
    /// </summary>
    private readonly DispatcherTimer _controlVisibilityTimer;

    /// <summary>
    /// Internal tracking mechanism to ensure the player does not update the position whilst
    /// in-flight.
    /// </summary>
    private bool _isPositionUpdating;

    /// <summary>
    /// Internal tracking mechanism to ensure the player does not update its state when the
    /// state is in the process of being updated.
    /// </summary>
    private bool _isPlayerStateUpdating;
    
    /// <summary>
    /// Internal tracking mechanism to simulate a group event, for when the player is loading.
    /// </summary>
    private bool _isLoading;
    
    /// <summary>
    /// Internal tracking mechanism to simulate a group event, for when the player is buffering.
    /// </summary>
    private bool _isBuffering;

    /// <summary>
    /// The last stored mouse position used to detect when the mouse has moved and activity should
    /// cause the controls to reappear.
    /// </summary>
    private Point _mousePos;

    /// <summary>
    /// Static constructor for defining static elements of the control including the registration
    /// of dependency properties and listening on events.
    /// </summary>
    static VideoPlayer()
    {
        SourceProperty = DependencyProperty.Register(
            nameof(Source),
            typeof(Uri),
            typeof(VideoPlayer),
            new PropertyMetadata(null, OnSourceChanged));

        IsMutedProperty = DependencyProperty.Register(
            nameof(IsMuted),
            typeof(bool),
            typeof(VideoPlayer),
            new PropertyMetadata(default(bool), OnIsMutedChanged));

        IsBusyProperty = DependencyProperty.Register(
            nameof(IsBusy),
            typeof(bool),
            typeof(VideoPlayer),
            new PropertyMetadata(true, OnIsBusyChanged));
        
        HasErrorProperty = DependencyProperty.Register(
            nameof(HasError),
            typeof(bool),
            typeof(VideoPlayer),
            new PropertyMetadata(false));

        PlaybackInfoProperty = DependencyProperty.Register(
            nameof(PlaybackInfo),
            typeof(MediaPlaybackInfo),
            typeof(VideoPlayer),
            new PropertyMetadata(MediaPlaybackInfo.Default, OnPlaybackInfoChanged));

        PlayerStateProperty = DependencyProperty.Register(
            nameof(PlayerState),
            typeof(VideoPlayerState),
            typeof(VideoPlayer),
            new PropertyMetadata(VideoPlayerState.Playing, PlayerStateChangedCallback));

        AreControlsVisibleProperty = DependencyProperty.Register(
            nameof(AreControlsVisible),
            typeof(bool),
            typeof(VideoPlayer),
            new PropertyMetadata(true));
        
        PlaceholderImageSourceProperty = DependencyProperty.Register(
            nameof(PlaceholderImageSource),
            typeof(IImageSource),
            typeof(VideoPlayer),
            new PropertyMetadata(default(PropertyChangedCallback)));

        DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoPlayer), new FrameworkPropertyMetadata(typeof(VideoPlayer)));
    }

    /// <summary>
    /// Creates a new instance of <see cref="VideoPlayer"/> ready for display.
    /// </summary>
    public VideoPlayer()
    {
        _scrubTimer = new DispatcherTimer { Interval = s_scrubUpdateTime };
        _scrubTimer.Tick += OnTimerTick;

        _controlVisibilityTimer = new DispatcherTimer { Interval = s_controlHideTime };
        _controlVisibilityTimer.Tick += ControlTimerOnTick;

        Unloaded += OnUnloaded;
        IsVisibleChanged += OnIsVisibleChanged;
        InitialiseBindings();
    }
    
    /// <summary>
    /// Binds input elements, such as keyboard input bindings and commands.
    /// </summary>
    private void InitialiseBindings()
    {
        MediaControlCommands.AddPlayPauseInputBinding(this);
        MediaControlCommands.AddSeekBackwardsInputBinding(this);
        MediaControlCommands.AddSeekForwardsInputBinding(this);
        MediaControlCommands.AddMuteInputBinding(this);
        
        MediaControlCommands.AddPlayPauseCommandBinding(this, PlayPause);
        MediaControlCommands.AddSeekBackwardsCommandBinding(this, SeekBackwards);
        MediaControlCommands.AddSeekForwardsCommandBinding(this, SeekForwards);
        MediaControlCommands.AddMuteCommandBinding(this, ExecuteMute);
    }

    /// <summary>
    /// Gets and stores template elements. Responsible for calling the initial setup of the media player.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _placeholder = base.Template.FindName("PART_MediaPlaceholder", this) as FrameworkElement;

        SetupMediaElement();
        UpdatePlaceholderVisibility();
    }

    /// <summary>
    /// Sets up the media element for playback.
    /// </summary>
    private void SetupMediaElement()
    {
        // Check the template has been retrieved before setting up the media
        // element.
        if (base.Template != null)
        {
            // Update playback state to busy, since we are about to start loading the meda element.
            UpdateIsBusy(true, _isBuffering);
            
            // Cleanup the old media element
            CleanupMediaElement();
            
            // Create the new media element, configuring settings, bindings and
            // events.
            _mediaElement = new MediaElement
            {
                ScrubbingEnabled = true,
                LoadedBehavior = MediaState.Manual,
                UnloadedBehavior = MediaState.Stop,
                Source = this.Source,
                Position = this.PlaybackInfo.Position,
                IsMuted = this.IsMuted
            };

            _mediaElement.MediaOpened += MediaElementOnMediaOpened;
            _mediaElement.MediaEnded += MediaElementOnMediaEnded;
            _mediaElement.BufferingStarted += MediaElementOnBufferingStarted;
            _mediaElement.BufferingEnded += MediaElementOnBufferingEnded;
            _mediaElement.MediaFailed += MediaElementOnMediaFailed;

            // Set the loaded media element as the content of the border inside
            // the `VideoPlayer` control template.
            if (base.Template.FindName("PART_MediaElementContainer", this) is Border border)
            {
                border.Child = _mediaElement;
            }

            // Pause the media player (loads the video)
            _mediaElement.Pause();           
        }
    }

    /// <summary>
    /// Responsible for handling clicks anywhere on the control, and displaying the control bar.
    /// </summary>
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseDown(e);
        
        ShowControls();
        StartControlVisibilityTimer();
        
        // We purposely don't set `e.Handled` here to allow better interaction with the control bar on the bottom
        // of the display.
    }

    /// <summary>
    /// Responsible for displaying the control bar if the mouse has moved above a certain threshold.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        Point newPos = Mouse.GetPosition(this);
                
        if (Math.Abs(newPos.X - _mousePos.X) > SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs(newPos.Y - _mousePos.Y) > SystemParameters.MinimumVerticalDragDistance)
        {
            ShowControls();
            StartControlVisibilityTimer();
        }
    }

    /// <summary>
    /// Responsible for displaying the control bar, and resetting bookkeeping variables.
    /// </summary>
    private void ShowControls()
    {
        _mousePos = Mouse.GetPosition(this);
        StopControlVisibilityTimer();
        AreControlsVisible = true;
    }
    
    /// <summary>
    /// Responsible for hiding the control bar, and resetting bookkeeping variables.
    /// </summary>
    private void HideControls()
    {
        _mousePos = Mouse.GetPosition(this);
        StopControlVisibilityTimer();
        AreControlsVisible = false;
    }

    /// <summary>
    /// Responsible for starting the control visibility timer. Timer is only started if it is not
    /// already started, and if the player is not in a paused state.
    /// </summary>
    private void StartControlVisibilityTimer()
    {
        if (_controlVisibilityTimer != null && !_controlVisibilityTimer.IsEnabled && PlayerState != VideoPlayerState.Paused)
        {
            _controlVisibilityTimer.Interval = s_controlHideTime;
            _controlVisibilityTimer.Start();   
        }
    }

    /// <summary>
    /// Responsible for stopping the control visibility timer.
    /// </summary>
    private void StopControlVisibilityTimer()
    {
        if (_controlVisibilityTimer != null && _controlVisibilityTimer.IsEnabled)
        {
            _controlVisibilityTimer.Stop();
        }
    }

    /// <summary>
    /// Event handler for <see cref="DispatcherTimer"/> tick events. Used to hide the control bar.
    /// </summary>
    private void ControlTimerOnTick(object sender, EventArgs e)
    {
        HideControls();
    }

    /// <summary>
    /// Property changed event handler for <see cref="Source"/>.
    /// </summary>
    private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VideoPlayer player)
        {
            player.SetupMediaElement();
        }
    }
    
    /// <summary>
    /// Event handler for when buffering starts.
    /// </summary>
    private void MediaElementOnBufferingStarted(object sender, RoutedEventArgs e)
    {
        UpdateIsBusy(_isLoading, true);
    }

    /// <summary>
    /// Event handler for when buffering ends.
    /// </summary>
    private void MediaElementOnBufferingEnded(object sender, RoutedEventArgs e)
    {
        UpdateIsBusy(_isLoading, false);
    }
    
    /// <summary>
    /// Event handler for when media is opened.
    /// </summary>
    private void MediaElementOnMediaOpened(object sender, RoutedEventArgs e)
    {
        // Update playback state to indicate loading has finished.
        UpdateIsBusy(isLoading: false, isBuffering: false);
        HasError = false;

        // Update playback info
        if (_mediaElement.NaturalDuration.HasTimeSpan)
        {
            var position = PlaybackInfo.Position;

            _mediaElement.Position = position;
            PlaybackInfo = new MediaPlaybackInfo(_mediaElement.NaturalDuration.TimeSpan, position);

            if (PlayerState == VideoPlayerState.Playing)
            {
                Play();   
            }
        }
    }

    /// <summary>
    /// Event handler for the end of playback.
    /// </summary>
    private void MediaElementOnMediaEnded(object sender, RoutedEventArgs e)
    {
        Pause();
    }

    /// <summary>
    /// Event handler for an error in playback.
    /// </summary>
    private void MediaElementOnMediaFailed(object sender, ExceptionRoutedEventArgs e)
    {
        UpdateIsBusy(false, false);
        StopScrubTimer();
        UpdatePlayerStateOnly(VideoPlayerState.Paused);
        HasError = true;
    }

    /// <summary>
    /// Property changed event handler for <see cref="IsBusyProperty"/>.
    /// </summary>
    private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VideoPlayer player)
        {
            player.UpdatePlaceholderVisibility();
        }
    }
    
    /// <summary>
    /// Property changed event handler for <see cref="IsMuted"/>.
    /// </summary>
    private static void OnIsMutedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VideoPlayer player)
        {
            if (player.IsMuted)
            {
                player.Mute();
            }
            else
            {
                player.UnMute();
            }
        }
    }

    /// <summary>
    /// Responsible for executing the Play/Pause command.
    /// </summary>
    private void PlayPause(object sender, ExecutedRoutedEventArgs e)
    {
        TogglePlayPause();
        e.Handled = true;
    }
    
    /// <summary>
    /// Responsible for executing the Seek backwards command.
    /// </summary>
    private void SeekBackwards(object sender, ExecutedRoutedEventArgs e)
    {
        MoveBack(s_moveTime);
        e.Handled = true;
    }

    /// <summary>
    /// Responsible for executing the seek forward command.
    /// </summary>
    private void SeekForwards(object sender, ExecutedRoutedEventArgs e)
    {
        MoveForward(s_moveTime);
        e.Handled = true;
    }

    /// <summary>
    /// Responsible for executing the mute command.
    /// </summary>
    private void ExecuteMute(object sender, ExecutedRoutedEventArgs e)
    {
        ToggleMute();
        e.Handled = true;
    }
    
    /// <summary>
    /// Responsible for toggling the audio mute state.
    /// </summary>
    public void ToggleMute()
    {
        IsMuted = !IsMuted;
    }

    /// <summary>
    /// Responsible for muting audio.
    /// </summary>
    public void Mute()
    {
        if (_mediaElement is not null)
        {
            _mediaElement.IsMuted = true;
            IsMuted = true;
        }
    }

    /// <summary>
    /// Responsible for unmuting audio.
    /// </summary>
    public void UnMute()
    {
        if (_mediaElement is not null)
        {
            _mediaElement.IsMuted = false;
            IsMuted = false;
        }
    }
    
    /// <summary>
    /// Responsible for seeking the video backwards by the specified time.
    /// </summary>
    public void MoveBack(TimeSpan time)
    {
        MovePosition(-time.TotalMilliseconds);
    }

    /// <summary>
    /// Responsible for seeking the video forwards by the specified time.
    /// </summary>
    public void MoveForward(TimeSpan time)
    {
        MovePosition(time.TotalMilliseconds);
    }

    /// <summary>
    /// Seeks the player by a specified amount in <paramref name="amountMilliseconds"/> either back or forwards.
    /// </summary>
    private void MovePosition(double amountMilliseconds)
    {
        if (_mediaElement is not null)
        {
            if (_mediaElement.NaturalDuration.HasTimeSpan)
            {
                bool isPlaying = PlayerState != VideoPlayerState.Paused;

                // Time span seek by in milliseconds.
                double newPosition = _mediaElement.Position.TotalMilliseconds + amountMilliseconds;
                        
                // Ensure we don't go out of the bounds of the media
                newPosition = Math.Max(0, Math.Min(newPosition, _mediaElement.NaturalDuration.TimeSpan.TotalMilliseconds));
                        
                TimeSpan newTimespan = TimeSpan.FromMilliseconds(newPosition);

                // Update position ready for the Play() method to read it.
                PlaybackInfo = PlaybackInfo.UpdatePosition(newTimespan);

                if (isPlaying)
                {
                    // Play will skip to the start if the playback is at the end, so only play
                    // it if playback is not at the end.
                    if (!object.Equals(newTimespan, _mediaElement.NaturalDuration.TimeSpan))
                    {
                        Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Responsible for toggling the state of the player between playing and paused.
    /// </summary>
    private void TogglePlayPause()
    {
        PlayerState = PlayerState == VideoPlayerState.Paused ? VideoPlayerState.Playing : VideoPlayerState.Paused;
    }

    /// <summary>
    /// Responsible for playing the media element.
    /// </summary>
    public void Play()
    {
        if (_mediaElement is not null)
        {
            if (PlaybackInfo.IsAtEnd)
            {
                PlaybackInfo = PlaybackInfo.ResetPosition();
            }

            var newPosition = PlaybackInfo.Position;

            if (HasError)
            {
                UpdatePlayerStateOnly(VideoPlayerState.Playing);
                SetupMediaElement();
            }
            else
            {
                StartScrubTimer();
                UpdatePlayerStateOnly(VideoPlayerState.Playing);
                _mediaElement.Play();
                _mediaElement.Position = newPosition;
            }            
        }
    }

    /// <summary>
    /// Responsible for pausing the media element.
    /// </summary>
    public void Pause()
    {
        StopScrubTimer();
        UpdatePlayerStateOnly(VideoPlayerState.Paused);

        if (_mediaElement is not null)
        {
            _mediaElement.Pause();

            if (!HasError)
            {
                // Update position to ensure we are at the correct point in the video (if
                // user pauses during buffer)
                PlaybackInfo = PlaybackInfo.UpdatePosition(_mediaElement.Position);
            }
        }
    }
    
    /// <summary>
    /// Responsible for starting the scrub timer.
    /// </summary>
    private void StartScrubTimer()
    {
        _scrubTimer?.Start();
    }

    /// <summary>
    /// Responsible for stopping the scrub timer
    /// </summary>
    private void StopScrubTimer()
    {
        _scrubTimer?.Stop();
    }

    /// <summary>
    /// Property changed event handler for <see cref="PlayerState"/>.
    /// </summary>
    private static void PlayerStateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VideoPlayer player)
        {
            player.OnPlayerStateChanged();
        }
    }

    /// <summary>
    /// Responsible for handling updates if <see cref="PlayerState"/> has changed..
    /// </summary>
    private void OnPlayerStateChanged()
    {
        UpdateMediaElementFromState();
        UpdateControlsFromState();
    }

    /// <summary>
    /// Responsible for updating the control visibility from the current playback state.
    /// </summary>
    private void UpdateControlsFromState()
    {
        if (PlayerState == VideoPlayerState.Paused)
        {
            ShowControls();
        }
        else
        {
            StartControlVisibilityTimer();
        }
    }

    /// <summary>
    /// Responsible for updating the state of the media element
    /// from the current playback state.
    /// </summary>
    private void UpdateMediaElementFromState()
    {
        if (!_isPlayerStateUpdating)
        {
            _isPlayerStateUpdating = true;

            if (PlayerState == VideoPlayerState.Playing)
            {
                Play();
            }
            else if (PlayerState == VideoPlayerState.Paused)
            {
                Pause();
            }

            _isPlayerStateUpdating = false;
        }
    }

    /// <summary>
    /// Responsible for updating the playback state. Intended to be used when
    /// side effects need to be performed.
    /// </summary>
    private void UpdatePlayerStateOnly(VideoPlayerState state)
    {
        if (!_isPlayerStateUpdating)
        {
            _isPlayerStateUpdating = true;
            PlayerState = state;
            _isPlayerStateUpdating = false;
        }
    }
    
    /// <summary>
    /// Property changed event handler for <see cref="PlaybackInfo"/>.
    /// </summary>
    private static void OnPlaybackInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VideoPlayer player)
        {
            player.OnPositionChanged();
        }
    }

    /// <summary>
    /// Responsible for updating the current position of the media element when playback data
    /// has been updated.
    /// </summary>
    private void OnPositionChanged()
    {
        if (_mediaElement != null && !_isPositionUpdating)
        {
            _isPositionUpdating = true;
            _mediaElement.Position = PlaybackInfo.Position;
            _isPositionUpdating = false;
        }

        UpdatePlaceholderVisibility();
    }

    /// <summary>
    /// Event handler for the scrub time.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        if (_mediaElement is not null && !_isPositionUpdating)
        {
            _isPositionUpdating = true;
            PlaybackInfo = PlaybackInfo.UpdatePosition(_mediaElement.Position);
            _isPositionUpdating = false;
        }
    }
    
    /// <summary>
    /// Responsible for updating the <see cref="IsBusy"/> dependency property by taking into account both
    /// the <paramref name="isLoading"/> and <paramref name="isBuffering"/> states.
    /// </summary>
    private void UpdateIsBusy(bool isLoading, bool isBuffering)
    {
        _isLoading = isLoading;
        _isBuffering = isBuffering;
        IsBusy = _isLoading || _isBuffering;
    }

    /// <summary>
    /// Responsible for cleaning up and resources attached to a media element.
    /// </summary>
    private void CleanupMediaElement()
    {
        if (_mediaElement is not null)
        {
            _mediaElement.MediaOpened -= MediaElementOnMediaOpened;
            _mediaElement.MediaEnded -= MediaElementOnMediaEnded;
            _mediaElement.BufferingStarted -= MediaElementOnBufferingStarted;
            _mediaElement.BufferingEnded -= MediaElementOnBufferingEnded;
            _mediaElement.MediaFailed -= MediaElementOnMediaFailed;
            _mediaElement.Close();
        }
    }

    /// <summary>
    /// Event handler that is executed when the control is unloaded from the logical tree;
    /// used to ensure no playback continues after the element becomes inactive.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        Pause();
        StopControlVisibilityTimer();
    }

    /// <summary>
    /// Event handler that is executed when the control becomes hidden, or shown;
    /// used to ensure no playback continues after the element becomes inactive.
    /// </summary>
    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (!IsVisible)
        {
            Pause();
        }
    }

    /// <summary>
    /// Responsible for updating the placeholder visibility from the current used dependency properties
    /// that affect its presence; the current position and busy playback state.
    /// </summary>
    private void UpdatePlaceholderVisibility()
    {
        if (_placeholder is not null)
        {
            _placeholder.Visibility = IsBusy && PlaybackInfo.IsAtStart ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    #region Dependency properties

    /// <summary>
    /// The <see cref="Uri"/> of the media to be played.
    /// </summary>
    public Uri Source
    {
        get => (Uri)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
    
    
    /// <summary>
    /// Indicates whether the player should default to being muted.
    /// </summary>
    public bool IsMuted
    {
        get => (bool)GetValue(IsMutedProperty);
        set => SetValue(IsMutedProperty, value);
    }
    
    /// <summary>
    /// Indicates whether the media element is loading or buffering.
    /// </summary>
    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }
    
    /// <summary>
    /// Indicates whether the media element has experienced an error in playback.
    /// </summary>
    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    /// <summary>
    /// Information about the currently playing media.
    /// </summary>
    public MediaPlaybackInfo PlaybackInfo
    {
        get => (MediaPlaybackInfo)GetValue(PlaybackInfoProperty);
        set => SetValue(PlaybackInfoProperty, value);
    }
    
    /// <summary>
    /// The current state of the player.
    /// </summary>
    public VideoPlayerState PlayerState
    {
        get => (VideoPlayerState)GetValue(PlayerStateProperty);
        set => SetValue(PlayerStateProperty, value);
    }

    /// <summary>
    /// Indicates whether the control bar should be visible or hidden.
    /// </summary>
    public bool AreControlsVisible
    {
        get => (bool)GetValue(AreControlsVisibleProperty);
        set => SetValue(AreControlsVisibleProperty, value);
    }
    
    /// <summary>
    /// An optional image source used to display a placeholder image in the control.
    /// </summary>
    public IImageSource PlaceholderImageSource
    {
        get => (IImageSource)GetValue(PlaceholderImageSourceProperty);
        set => SetValue(PlaceholderImageSourceProperty, value);
    }
    

    /// <summary>
    /// Dependency property for <see cref="Source"/>.
    /// </summary>
    public static readonly DependencyProperty SourceProperty;

    /// <summary>
    /// Dependency property for <see cref="IsMuted"/>.
    /// </summary>
    public static readonly DependencyProperty IsMutedProperty;

    /// <summary>
    /// Dependency property for <see cref="IsBusy"/>.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty;
    
    /// <summary>
    /// Dependency property for <see cref="HasError"/>.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty;

    /// <summary>
    /// Dependency property for <see cref="PlaybackInfo"/>.
    /// </summary>
    public static readonly DependencyProperty PlaybackInfoProperty;

    /// <summary>
    /// Dependency property for <see cref="PlayerState"/>.
    /// </summary>
    public static readonly DependencyProperty PlayerStateProperty;

    /// <summary>
    /// Dependency property for <see cref="AreControlsVisible"/>.
    /// </summary>
    public static readonly DependencyProperty AreControlsVisibleProperty;
    
    /// <summary>
    /// Dependency property for <see cref="PlaceholderImageSource"/>.
    /// </summary>
    public static readonly DependencyProperty PlaceholderImageSourceProperty;

    #endregion
}
