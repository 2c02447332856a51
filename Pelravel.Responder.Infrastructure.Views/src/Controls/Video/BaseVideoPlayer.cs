/*
 * Provides the shared behaviour of a video player control whose playback itself lives in a
 * subclass. Dependency properties carry source, state, mute, busy and progress, and their change
 * callbacks forward to the abstract OnSourceChanged, Play, Pause, Mute and UnMute that the
 * subclass implements. A re-entrancy flag lets the subclass record a state reported by the player
 * without it being echoed back as a Play or Pause call. Two dispatcher timers run on the UI
 * thread: one polls the position into PlaybackInfo every 200 ms, and the other hides the controls
 * three seconds after the last mouse activity unless paused. Input and command bindings for
 * play/pause, seeking and mute are attached in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.Views.Commands;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
    public abstract class BaseVideoPlayer : Control
    {
        /// <summary>
        /// Setting a new Source runs the subclass's OnSourceChanged through the static callback;
        /// the default is MediaSource.Empty rather than null.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(MediaSource),
            typeof(BaseVideoPlayer), new PropertyMetadata(MediaSource.Empty, OnSourceChanged));

        public static readonly DependencyProperty IsLiveVideoProperty = DependencyProperty.Register(nameof(IsLiveVideo), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(false));

        public static readonly DependencyProperty HasAudioProperty = DependencyProperty.Register(nameof(HasAudio), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(true));

        public static readonly DependencyProperty PlaybackInfoProperty = DependencyProperty.Register(nameof(PlaybackInfo), typeof(MediaPlaybackInfo),
            typeof(BaseVideoPlayer), new PropertyMetadata(MediaPlaybackInfo.Default, OnPlaybackInfoChanged));

        /// <summary>
        /// Defaults to Playing, so a new player counts as playing until something changes it; every
        /// change runs UpdateFromPlayerState and then the control-visibility logic.
        /// </summary>
        public static readonly DependencyProperty PlayerStateProperty = DependencyProperty.Register(nameof(PlayerState), typeof(VideoPlayerState),
            typeof(BaseVideoPlayer), new PropertyMetadata(VideoPlayerState.Playing, OnPlayerStateChanged));

        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register(nameof(IsMuted), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(false, OnIsMutedChanged));

        /// <summary>
        /// Starts true so the placeholder can show before anything has loaded; UpdateIsBusy keeps
        /// it equal to IsLoading OR IsBuffering.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(nameof(IsBusy), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(true, OnIsBusyChanged));

        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(nameof(HasError), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(false));

        /// <summary>
        /// Written only by ShowControls and HideControls in this class.
        /// </summary>
        public static readonly DependencyProperty AreControlsVisibleProperty = DependencyProperty.Register(nameof(AreControlsVisible), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(true));

        public static readonly DependencyProperty PlaceholderImageSourceProperty = DependencyProperty.Register(
            nameof(PlaceholderImageSource), typeof(IImageSource),
            typeof(BaseVideoPlayer), new PropertyMetadata(null));

        public static readonly DependencyProperty AutoPlayVideoProperty = DependencyProperty.Register(nameof(AutoPlayVideo), typeof(bool),
            typeof(BaseVideoPlayer), new PropertyMetadata(false));

        /// <summary>
        /// Step used by the seek commands: each press moves ten seconds, which is
        /// MovePosition(-10000) or MovePosition(10000).
        /// </summary>
        private static readonly TimeSpan s_moveTime = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan s_controlHideTime = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Poll interval for ScrubTimerOnTick, giving about five position reads per second while
        /// the timer runs.
        /// </summary>
        private static readonly TimeSpan s_scrubUpdateTime = TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Loading and buffering are tracked separately so one can clear while the other still
        /// holds IsBusy true.
        /// </summary>
        protected bool IsLoading;
        protected bool IsBuffering;
        /// <summary>
        /// Set while a scrub tick writes PlaybackInfo, so a tick does not start a second update
        /// from inside the first.
        /// </summary>
        protected bool IsPositionUpdating;

        private FrameworkElement _placeholder;
        /// <summary>
        /// Re-entrancy guard shared by UpdateFromPlayerState and UpdatePlayerState.
        /// </summary>
        private bool _isPlayerStateUpdating;
        /// <summary>
        /// Pointer position captured when the controls were last shown or hidden; OnMouseMove
        /// measures movement from this point.
        /// </summary>
        private Point _mousePos;

        private readonly DispatcherTimer _scrubTimer;
        private readonly DispatcherTimer _controlVisibilityTimer;

        public MediaSource Source
        {
            get { return (MediaSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool IsLiveVideo
        {
            get { return (bool)GetValue(IsLiveVideoProperty); }
            set { SetValue(IsLiveVideoProperty, value); }
        }

        public bool HasAudio
        {
            get { return (bool)GetValue(HasAudioProperty); }
            set { SetValue(HasAudioProperty, value); }
        }

        public MediaPlaybackInfo PlaybackInfo
        {
            get { return (MediaPlaybackInfo)GetValue(PlaybackInfoProperty); }
            set { SetValue(PlaybackInfoProperty, value); }
        }

        public VideoPlayerState PlayerState
        {
            get { return (VideoPlayerState)GetValue(PlayerStateProperty); }
            set { SetValue(PlayerStateProperty, value); }
        }

        public bool IsMuted
        {
            get { return (bool)GetValue(IsMutedProperty); }
            set { SetValue(IsMutedProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public bool AreControlsVisible
        {
            get { return (bool)GetValue(AreControlsVisibleProperty); }
            set { SetValue(AreControlsVisibleProperty, value); }
        }

        public IImageSource PlaceholderImageSource
        {
            get { return (IImageSource)GetValue(PlaceholderImageSourceProperty); }
            set { SetValue(PlaceholderImageSourceProperty, value); }
        }

        public bool AutoPlayVideo
        {
            get { return (bool)GetValue(AutoPlayVideoProperty); }
            set { SetValue(AutoPlayVideoProperty, value); }
        }

        #region Constructor

        /// <summary>
        /// Both timers are created here but not started; the scrub timer runs only after
        /// StartScrubTimer and the hide timer only after StartControlVisibilityTimer.
        /// </summary>
        protected BaseVideoPlayer()
        {
            _scrubTimer = new DispatcherTimer { Interval = s_scrubUpdateTime };
            _scrubTimer.Tick += ScrubTimerOnTick;

            _controlVisibilityTimer = new DispatcherTimer { Interval = s_controlHideTime };
            _controlVisibilityTimer.Tick += ControlVisibilityTimerOnTick;

            Unloaded += OnUnloaded;
            IsVisibleChanged += OnIsVisibleChanged;
            InitialiseBindings();
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// Adds the key gestures and the handlers for the four media routed commands to this
        /// element, so the commands are handled by the player itself.
        /// </summary>
        private void InitialiseBindings()
        {
            MediaControlCommands.AddPlayPauseInputBinding(this);
            MediaControlCommands.AddSeekBackwardsInputBinding(this);
            MediaControlCommands.AddSeekForwardsInputBinding(this);
            MediaControlCommands.AddMuteInputBinding(this);

            MediaControlCommands.AddPlayPauseCommandBinding(this, PlayPausePressed);
            MediaControlCommands.AddSeekBackwardsCommandBinding(this, SeekBackwards);
            MediaControlCommands.AddSeekForwardsCommandBinding(this, SeekForwards);
            MediaControlCommands.AddMuteCommandBinding(this, ToggleMute);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The placeholder part is optional; without it _placeholder stays null and
            // UpdatePlaceholderVisibility does nothing.
            _placeholder = Template.FindName("PART_MediaPlaceholder", this) as FrameworkElement;
            // Runs the source logic again once the template parts exist, since a Source set before
            // the template was applied could not use them.
            OnSourceChanged();
            UpdatePlaceholderVisibility();
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// The static callbacks only cast the sender and forward to instance methods; the type
        /// check keeps them silent for any other DependencyObject.
        /// </summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseVideoPlayer player)
            {
                player.OnSourceChanged();
            }
        }

        /// <summary>
        /// Every new PlaybackInfo, whether from the scrub timer or the subclass, notifies the
        /// subclass and can hide the placeholder once playback leaves the start.
        /// </summary>
        private static void OnPlaybackInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseVideoPlayer player)
            {
                player.OnPositionChanged();
                player.UpdatePlaceholderVisibility();
            }
        }

        private static void OnPlayerStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseVideoPlayer player)
            {
                player.OnPlayerStateChanged();
            }
        }

        private static void OnIsMutedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseVideoPlayer player)
            {
                // The mute command is chosen from the new value, so setting IsMuted directly and
                // calling ToggleMute both reach the player the same way.
                if ((bool)e.NewValue)
                {
                    player.Mute();
                }
                else
                {
                    player.UnMute();
                }
            }
        }

        private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseVideoPlayer player)
            {
                player.UpdatePlaceholderVisibility();
            }
        }

        #endregion

        #region State

        private void UpdatePlaceholderVisibility()
        {
            if (_placeholder != null)
            {
                // Shown only while busy and still at the start; once playback has moved on, later
                // buffering leaves the video area visible instead of the placeholder.
                _placeholder.Visibility = IsBusy && PlaybackInfo.IsAtStart ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The player is told to play or pause first, then the controls are shown or scheduled to
        /// hide from the same state.
        /// </summary>
        protected void OnPlayerStateChanged()
        {
            UpdateFromPlayerState();
            UpdateControlsFromState();
        }

        private void UpdateControlsFromState()
        {
            // Paused keeps the controls on screen with no timeout; Playing and Buffering start the
            // three-second hide countdown.
            if (PlayerState == VideoPlayerState.Paused)
            {
                ShowControls();
            }
            else
            {
                StartControlVisibilityTimer();
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // ShowControls stops the hide timer and the next call starts it again, so each click
            // restarts a full three-second countdown.
            ShowControls();
            StartControlVisibilityTimer();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var mousePos = Mouse.GetPosition(this);
            // Movement under the system drag thresholds is ignored; a larger move shows the
            // controls and resets _mousePos, so the next move is measured from the new point.
            if (Math.Abs(mousePos.X - _mousePos.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(mousePos.Y - _mousePos.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                ShowControls();
                StartControlVisibilityTimer();
            }
        }

        #endregion

        protected abstract void OnSourceChanged();

        #region PlaybackInfo

        private void ScrubTimerOnTick(object sender, EventArgs e)
        {
            if (!IsPositionUpdating)
            {
                IsPositionUpdating = true;
                // Reads the position from the subclass and replaces PlaybackInfo, which in turn
                // fires OnPlaybackInfoChanged.
                PlaybackInfo = PlaybackInfo.UpdatePosition(GetPlaybackPosition());
                IsPositionUpdating = false;
            }
        }

        #endregion

        #region Controls Visibility

        private void ControlVisibilityTimerOnTick(object sender, EventArgs e)
        {
            HideControls();
        }

        private void ShowControls()
        {
            // Recording the pointer here makes later moves count from where the controls appeared.
            _mousePos = Mouse.GetPosition(this);
            StopControlVisibilityTimer();
            AreControlsVisible = true;
        }

        private void HideControls()
        {
            // Recording the pointer on hide means the controls return only after the pointer moves
            // past the drag threshold from here.
            _mousePos = Mouse.GetPosition(this);
            StopControlVisibilityTimer();
            AreControlsVisible = false;
        }

        private void StartControlVisibilityTimer()
        {
            // A running timer is left alone, so callers that want a fresh countdown must stop it
            // first, as ShowControls does; a paused player never starts the hide timer.
            if (_controlVisibilityTimer != null && !_controlVisibilityTimer.IsEnabled && PlayerState != VideoPlayerState.Paused)
            {
                _controlVisibilityTimer.Interval = s_controlHideTime;
                _controlVisibilityTimer.Start();
            }
        }

        private void StopControlVisibilityTimer()
        {
            if (_controlVisibilityTimer != null && _controlVisibilityTimer.IsEnabled)
            {
                _controlVisibilityTimer.Stop();
            }
        }

        #endregion

        #region Player State

        /// <summary>
        /// Turns the PlayerState value into player calls: Playing and Paused clear busy and call
        /// Play or Pause, while Buffering only marks buffering. It is skipped while the flag is
        /// set, which happens when UpdatePlayerState is recording a state reported by the player.
        /// </summary>
        protected void UpdateFromPlayerState()
        {
            if (!_isPlayerStateUpdating)
            {
                _isPlayerStateUpdating = true;
                if (PlayerState == VideoPlayerState.Playing)
                {
                    UpdateIsBusy(false, false);
                    Play();
                }
                else if (PlayerState == VideoPlayerState.Paused)
                {
                    UpdateIsBusy(false, false);
                    Pause();
                }
                else if (PlayerState == VideoPlayerState.Buffering)
                {
                    UpdateIsBusy(false, true);
                }

                _isPlayerStateUpdating = false;
            }
        }

        /// <summary>
        /// Lets a subclass record a state the player reported; with the flag set, the resulting
        /// OnPlayerStateChanged skips UpdateFromPlayerState, so no Play or Pause is sent back, but
        /// the controls visibility still updates.
        /// </summary>
        protected void UpdatePlayerState(VideoPlayerState state)
        {
            if (!_isPlayerStateUpdating)
            {
                _isPlayerStateUpdating = true;
                PlayerState = state;
                _isPlayerStateUpdating = false;
            }
        }

        #endregion

        #region Event Handlers

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Pausing on unload, and in the handler below when the control becomes hidden, stops
            // playback from running on out of view.
            Pause();
            StopControlVisibilityTimer();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                Pause();
            }
        }

        private void ToggleMute(object sender, ExecutedRoutedEventArgs e)
        {
            ToggleMute();
            e.Handled = true;
        }

        #endregion

        #region Public Get/Set Abstract

        /// <summary>
        /// Virtual so a subclass can change what the play/pause command does; setting Handled stops
        /// the routed command from travelling further.
        /// </summary>
        protected virtual void PlayPausePressed(object sender, ExecutedRoutedEventArgs e)
        {
            TogglePlayPause();
            e.Handled = true;
        }

        protected abstract void OnPositionChanged();

        #endregion

        #region Setters for public property members

        public void ToggleMute()
        {
            IsMuted = !IsMuted;
        }

        public void TogglePlayPause()
        {
            // Any state other than Paused, including Buffering, switches to Paused; only Paused
            // switches to Playing.
            PlayerState = PlayerState == VideoPlayerState.Paused ? VideoPlayerState.Playing : VideoPlayerState.Paused;
        }

        protected abstract TimeSpan GetPlaybackPosition();

        protected abstract void MovePosition(double amountMilliseconds);

        private void SeekBackwards(object sender, ExecutedRoutedEventArgs e)
        {
            MoveBack(s_moveTime);
            e.Handled = true;
        }

        private void SeekForwards(object sender, ExecutedRoutedEventArgs e)
        {
            MoveForward(s_moveTime);
            e.Handled = true;
        }

        /// <summary>
        /// Example: MoveBack with 10 s calls MovePosition(-10000); the sign carries the direction.
        /// </summary>
        public void MoveBack(TimeSpan time)
        {
            MovePosition(-time.TotalMilliseconds);
        }

        public void MoveForward(TimeSpan time)
        {
            MovePosition(time.TotalMilliseconds);
        }

        public abstract void UnMute();

        public abstract void Mute();

        public abstract void Play();

        public abstract void Pause();

        #endregion

        #region Utility Methods

        /// <summary>
        /// Example: UpdateIsBusy(true, true) followed by UpdateIsBusy(false, true) keeps IsBusy
        /// true throughout; it drops only when both flags are false.
        /// </summary>
        protected void UpdateIsBusy(bool isLoading, bool isBuffering)
        {
            IsLoading = isLoading;
            IsBuffering = isBuffering;
            IsBusy = IsLoading || IsBuffering;
        }

        /// <summary>
        /// Subclasses decide when position polling runs; the base class never starts the scrub
        /// timer itself.
        /// </summary>
        protected void StartScrubTimer()
        {
            _scrubTimer?.Start();
        }

        protected void StopScrubTimer()
        {
            _scrubTimer?.Stop();
        }

        #endregion
    }
}
