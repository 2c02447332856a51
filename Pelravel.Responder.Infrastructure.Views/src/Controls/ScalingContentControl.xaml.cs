/*
 * Lets the user zoom and pan the templated content by changing one MatrixTransform that is set as
 * the render transform of the PART_Content presenter. The inputs are the mouse wheel, left-button
 * drag, touch pinch, double-click and double-tap, right-click reset, and keyboard commands. Zooms
 * go through ScaleAndTranslate and drags and key pans through Translate. Both pass the new matrix
 * to CoerceMatrix, which keeps the content centred or filling PART_ContentContainer, while
 * CurrentScale tracks the zoom between 1 and 50. Interaction sets AreControlsVisible and starts a
 * DispatcherTimer that hides the controls again. Changing the data context or IsScalingEnabled
 * resets the view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using ManipulationDelta = System.Windows.Input.ManipulationDelta;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Provides scaling, zoom and panning functionality for its content.
    /// </summary>
    public class ScalingContentControl : ContentControl
    {
        #region Fields

        /// <summary>
        /// The single transform shared with the content presenter. Every zoom and pan edits its
        /// Matrix, and CoerceMatrix also writes it briefly so it can measure the result.
        /// </summary>
        readonly MatrixTransform _transform;
        FrameworkElement _contentContainer;
        ContentPresenter _content;
        /// <summary>
        /// Last mouse position of a left-button drag, in container coordinates. It is null when no
        /// drag is active, and each move applies only the change since this point.
        /// </summary>
        Point? _startPos;
        /// <summary>
        /// Double-tap state passed by ref to TouchHelper.IsDoubleTouch, which keeps it from one tap
        /// to the next.
        /// </summary>
        Point? _touchPos;
        int? _touchTime;
        /// <summary>
        /// Scale bounds enforced by CoerceScale. A minimum of 1 means the content cannot be shrunk
        /// below its untransformed size.
        /// </summary>
        const double MinZoom = 1;
        const double MaxZoom = 50;
        /// <summary>
        /// Multiplier for each wheel notch or zoom command. Zooming out divides by it, so one step
        /// in and one step out return to the same scale.
        /// </summary>
        const double ZoomDelta = 1.1;
        /// <summary>
        /// Keyboard pan step before scaling. Pan maps it through the current matrix, so the step
        /// grows with the zoom.
        /// </summary>
        const double PanDelta = 8;
        static readonly TimeSpan s_controlHideTime = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Restarted on each interaction. Its tick hides the controls, so they stay visible for
        /// three seconds after the last input.
        /// </summary>
        readonly DispatcherTimer _controlVisibilityTimer;

        /// <summary>
        /// Zoom factor that ScaleAndTranslate and Reset keep in step with the matrix. It defaults
        /// to MinZoom.
        /// </summary>
        public static readonly DependencyProperty CurrentScaleProperty =
            DependencyProperty.Register(
                nameof(CurrentScale),
                typeof(double),
                typeof(ScalingContentControl),
                new PropertyMetadata(MinZoom));

        /// <summary>
        /// Turning scaling on or off resets the view through OnIsScalingEnabledChanged.
        /// </summary>
        public static readonly DependencyProperty IsScalingEnabledProperty =
            DependencyProperty.Register(
                nameof(IsScalingEnabled),
                typeof(bool),
                typeof(ScalingContentControl),
                new PropertyMetadata(true, OnIsScalingEnabledChanged));

        /// <summary>
        /// Set to true by ShowControls while the user interacts, and to false when the timer ticks
        /// or scaling is turned off.
        /// </summary>
        public static readonly DependencyProperty AreControlsVisibleProperty =
            DependencyProperty.Register(
                nameof(AreControlsVisible),
                typeof(bool),
                typeof(ScalingContentControl), new PropertyMetadata(false));

        #endregion

        #region Constructor

        static ScalingContentControl()
        {
            // Makes the control look up a default style keyed by its own type instead of
            // ContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScalingContentControl), new FrameworkPropertyMetadata(typeof(ScalingContentControl)));
        }

        public ScalingContentControl()
        {
            // Clipping hides the parts of the zoomed content that extend past the control's
            // bounds.
            ClipToBounds = true;
            _transform = new MatrixTransform();
            _controlVisibilityTimer = new DispatcherTimer { Interval = s_controlHideTime };
            _controlVisibilityTimer.Tick += ControlTimerOnTick;
            DataContextChanged += OnDataContextChanged;
            SizeChanged += OnSizeChanged;
            Unloaded += OnUnloaded;
            // The key gestures are registered on this element, so they only fire while keyboard
            // focus is within it. ShowControls moves focus here for that reason.
            InitialiseBindings();
        }

        #endregion

        #region Properties

        public double CurrentScale
        {
            get => (double)GetValue(CurrentScaleProperty);
            set => SetValue(CurrentScaleProperty, value);
        }

        public bool IsScalingEnabled
        {
            get => (bool)GetValue(IsScalingEnabledProperty);
            set => SetValue(IsScalingEnabledProperty, value);
        }

        public bool AreControlsVisible
        {
            get => (bool)GetValue(AreControlsVisibleProperty);
            set => SetValue(AreControlsVisibleProperty, value);
        }

        #endregion

        #region Initialization

        void InitialiseBindings()
        {
            // Key gestures are attached first, then the command handlers that perform the actions.
            // The reset command also shows the controls.
            Commands.MediaControlCommands.AddZoomInInputBinding(this);
            Commands.MediaControlCommands.AddZoomOutInputBinding(this);
            Commands.MediaControlCommands.AddResetZoomInputBinding(this);
            Commands.MediaControlCommands.AddPaneLeftInputBinding(this);
            Commands.MediaControlCommands.AddPanRightInputBinding(this);
            Commands.MediaControlCommands.AddPanUpInputBinding(this);
            Commands.MediaControlCommands.AddPanDownInputBinding(this);
            Commands.MediaControlCommands.AddZoomInCommandBinding(this, (_, _) => ZoomIn());
            Commands.MediaControlCommands.AddZoomOutCommandBinding(this, (_, _) => ZoomOut());
            Commands.MediaControlCommands.AddResetZoomCommandBinding(this, (_, _) => ResetAndShowControls());
            Commands.MediaControlCommands.AddPanLeftCommandBinding(this, (_, _) => PanLeft());
            Commands.MediaControlCommands.AddPanRightCommandBinding(this, (_, _) => PanRight());
            Commands.MediaControlCommands.AddPanUpCommandBinding(this, (_, _) => PanUp());
            Commands.MediaControlCommands.AddPanDownCommandBinding(this, (_, _) => PanDown());
        }

        #endregion

        #region Template

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both parts are optional. Without PART_Content nothing is transformed, and without
            // PART_ContentContainer no mouse or touch handlers are attached.
            _content = Template.FindName("PART_Content", this) as ContentPresenter;

            if (_content != null)
            {
                // A top-left origin leaves the transform's coordinates unshifted, so ScaleAt can
                // use positions measured on the container as they are.
                _content.RenderTransformOrigin = new Point(0, 0);
                _content.RenderTransform = _transform;
            }

            _contentContainer = Template.FindName("PART_ContentContainer", this) as FrameworkElement;

            if (_contentContainer != null)
            {
                // Needed for touch input to raise ManipulationDelta, which drives pinch zoom and
                // touch drag.
                _contentContainer.IsManipulationEnabled = true;
                _contentContainer.MouseLeftButtonDown += ContentContainerOnMouseLeftButtonDown;
                _contentContainer.MouseLeftButtonUp += ContentContainerOnMouseLeftButtonUp;
                _contentContainer.TouchDown += ContentContainerOnTouchDown;
                _contentContainer.MouseMove += ContentContainerOnMouseMove;
                _contentContainer.ManipulationDelta += ContentContainerOnManipulationDelta;
                _contentContainer.LostMouseCapture += ContentContainerOnLostMouseCapture;
            }

            if (Template.FindName("PART_Controls", this) is FrameworkElement controls)
            {
                // Moving the pointer over the controls keeps them visible by restarting the hide
                // countdown.
                controls.PreviewMouseMove += (_, _) => ShowControlsTimed();
            }
        }

        #endregion

        #region Event handlers

        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsScalingEnabled)
            {
                if (!e.PreviousSize.IsEmpty)
                {
                    if (!e.NewSize.IsEmpty)
                    {
                        // After a resize the current matrix is coerced again, so the content stays
                        // centred or within the new bounds. Nothing happens while scaling is
                        // disabled.
                        _transform.Matrix = CoerceMatrix(_transform.Matrix);
                    }
                }
            }
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stops the timer so it does not tick after the control is unloaded.
            StopControlVisibilityTimer();
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // New content starts at the unzoomed view with the controls hidden.
            Reset();
            HideControls();
        }

        static void OnIsScalingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ScalingContentControl)?.OnIsScalingEnabledChanged();
        }

        void OnIsScalingEnabledChanged()
        {
            Reset();

            // HideControls returns early once scaling is off, so the timer and the flag are
            // cleared directly here.
            if (!IsScalingEnabled)
            {
                StopControlVisibilityTimer();
                AreControlsVisible = false;
            }
        }

        #endregion

        #region Commands

        public void ResetAndShowControls()
        {
            Reset();
            ShowControlsTimed();
        }

        public void Reset()
        {
            // The identity matrix removes all zoom and pan. It is assigned without passing through
            // CoerceMatrix.
            _transform.Matrix = new Matrix();
            CurrentScale = MinZoom;
        }

        public void ZoomIn()
        {
            // Zoom commands scale around the container's centre, and CoerceScale limits the step
            // at the bounds.
            ScaleAndTranslate(ZoomDelta, GetCentrePosition());
        }

        public void ZoomOut()
        {
            ScaleAndTranslate(1 / ZoomDelta, GetCentrePosition());
        }

        public void PanLeft()
        {
            Pan(new Vector(PanDelta, 0));
        }

        public void PanRight()
        {
            Pan(new Vector(-PanDelta, 0));
        }

        public void PanUp()
        {
            Pan(new Vector(0, PanDelta));
        }

        public void PanDown()
        {
            Pan(new Vector(0, -PanDelta));
        }

        void Pan(Vector v)
        {
            // Matrix.Transform on a Vector applies the scale but ignores the offset. At scale 2
            // the 8-unit step therefore becomes a 16-unit translation.
            var m = _transform.Matrix;
            var vector = m.Transform(v);
            Translate(vector);
        }

        Point GetCentrePosition()
        {
            // Half the container's actual size, for example (400, 300) for an 800 by 600
            // container.
            return new Point(_contentContainer.ActualWidth / 2, _contentContainer.ActualHeight / 2);
        }

        #endregion

        #region Touch

        void ContentContainerOnTouchDown(object sender, TouchEventArgs e)
        {
            // The double-tap action runs only on a tap that TouchHelper recognises as the second
            // of a pair.
            if (TouchHelper.IsDoubleTouch(e, _contentContainer, ref _touchPos, ref _touchTime))
            {
                var position = e.GetTouchPoint(_contentContainer).Position;
                OnDoubleClick(e, position);
            }
        }

        #endregion

        #region Mouse

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // The position is taken relative to the container so the zoom centres on the clicked
            // point.
            OnDoubleClick(e, e.GetPosition(_contentContainer));
            base.OnMouseDoubleClick(e);
        }

        void OnDoubleClick(InputEventArgs e, Point position)
        {
            // Skipped when another handler has already acted on the event.
            if (e.Handled)
            {
                return;
            }

            // Only clicks whose source lies inside the content container toggle the zoom.
            // Double-clicks on elements outside it are ignored.
            if (e.OriginalSource is FrameworkElement element && element.IsDescendantOf(_contentContainer))
            {
                // Any scale other than exactly 1 resets the view. At scale 1, a double-click zooms
                // by 2.2 around the click point.
                if (CurrentScale is > 1 or < 1)
                {
                    Reset();
                }
                else
                {
                    ScaleAndTranslate(2.2, position);
                }

                e.Handled = true;
            }
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            // Right-click resets even while scaling is disabled, because Reset does not check
            // IsScalingEnabled.
            Reset();
        }

        void ContentContainerOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag starts only if the container gets mouse capture, so move events keep arriving
            // when the pointer leaves it.
            if (e.Handled || !IsScalingEnabled || !_contentContainer.CaptureMouse())
            {
                return;
            }

            _startPos = e.GetPosition(_contentContainer);
            e.Handled = true;
        }

        void ContentContainerOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture raises LostMouseCapture, which ends the drag and restores the
            // cursor.
            _contentContainer.ReleaseMouseCapture();
        }

        void ContentContainerOnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled || !IsScalingEnabled || !_contentContainer.IsMouseCaptured || !_startPos.HasValue)
            {
                return;
            }

            Cursor = Cursors.ScrollAll;
            var pos = e.GetPosition(_contentContainer);
            // Example: a start of (100, 100) and a current position of (110, 95) give a
            // translation of (10, -5). Storing pos makes the next move relative to this one.
            var translate = pos - _startPos.Value;
            Translate(translate);
            _startPos = pos;
            e.Handled = true;
        }

        void ContentContainerOnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (e.Handled || !IsScalingEnabled)
            {
                return;
            }

            var manipulationDelta = e.DeltaManipulation;
            var origin = e.ManipulationOrigin;
            // Only Scale.X is used, so pinches zoom uniformly. The finger translation is added
            // after scaling around the manipulation origin.
            var translation = manipulationDelta.Translation;

            ScaleAndTranslate(manipulationDelta.Scale.X, origin, translation);
            e.Handled = true;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (!e.Handled && IsScalingEnabled)
            {
                var origin = e.GetPosition(_contentContainer);
                // A positive delta zooms in by 1.1. Zero or a negative delta zooms out by 1/1.1,
                // around the pointer.
                var zoomDelta = e.Delta > 0 ? ZoomDelta : 1 / ZoomDelta;
                ScaleAndTranslate(zoomDelta, origin);
                e.Handled = true;
            }

            // base is called whether or not the wheel was handled here.
            base.OnMouseWheel(e);
        }

        void ContentContainerOnLostMouseCapture(object sender, MouseEventArgs e)
        {
            // Clearing the start point ends the drag however capture was lost, not only on button
            // release.
            _startPos = default;
            Cursor = Cursors.Arrow;
        }

        #endregion

        #region Translate container

        void Translate(Vector translate)
        {
            if (!IsScalingEnabled)
            {
                return;
            }

            // Matrix.Translate adds to the final offset, so a drag moves the content by the
            // pointer distance at any zoom.
            var matrix = _transform.Matrix;
            matrix.Translate(translate.X, translate.Y);
            _transform.Matrix = CoerceMatrix(matrix);
            ShowControlsTimed();
        }

        #endregion

        #region Scale

        /// <summary>
        /// Scales and translates the scrollable content by the zoom delta at given position.
        /// </summary>
        void ScaleAndTranslate(double zoomDelta, Point position, Vector? translate = default)
        {
            if (!IsScalingEnabled)
            {
                return;
            }

            // CoerceScale can shrink zoomDelta through the ref, so the matrix and CurrentScale
            // receive the same clamped step.
            var zoom = CoerceScale(ref zoomDelta);
            var matrix = _transform.Matrix;
            // ScaleAt keeps the given point fixed, so the content under the cursor or finger stays
            // in place while zooming.
            matrix.ScaleAt(zoomDelta, zoomDelta, position.X, position.Y);

            if (translate.HasValue)
            {
                matrix.Translate(translate.Value.X, translate.Value.Y);
            }

            _transform.Matrix = CoerceMatrix(matrix);
            // CurrentScale is updated after the matrix. CoerceMatrix changes only offsets, so the
            // stored zoom still matches the matrix scale.
            CurrentScale = zoom;
            ShowControlsTimed();
        }

        double CoerceScale(ref double zoomDelta)
        {
            // Example: at 48 with a 1.1 step, the product 52.8 exceeds 50, so zoomDelta becomes
            // 50/48 ≈ 1.042 and zoom becomes 50. At 1, a zoom-out step of about 0.909 becomes 1.
            var zoom = CurrentScale * zoomDelta;

            if (zoom < MinZoom)
            {
                zoomDelta = MinZoom / CurrentScale;
                zoom = MinZoom;
            }
            else if (zoom > MaxZoom)
            {
                zoomDelta = MaxZoom / CurrentScale;
                zoom = MaxZoom;
            }

            return zoom;
        }

        Matrix CoerceMatrix(Matrix matrix)
        {
            // apply matrix so we get an accurate TransformToAncestor
            _transform.Matrix = matrix;
            var content = FindContent();

            if (content != null)
            {
                // The content's bounds after the new transform, in container coordinates, decide
                // whether each axis is centred or clamped.
                var rect = content.TransformToAncestor(_contentContainer)
                    .TransformBounds(new Rect(0, 0, content.ActualWidth, content.ActualHeight));

                if (_contentContainer.ActualHeight > rect.Height)
                {
                    //centre vertically
                    var translateY = (_contentContainer.ActualHeight - rect.Height) / 2;
                    // Example: for a container 600 high and content 400 high with its top at 50,
                    // translateY is 100. OffsetY grows by 50 and the content sits from 100 to 500.
                    matrix.OffsetY -= rect.Top - translateY;
                }
                else
                {
                    // maxY is zero or negative here, and the top is kept between maxY and 0.
                    // Example: for a container of 600 and content of 1000 with its top at -500,
                    // maxY is -400, so OffsetY grows by 100 and the bottom edges line up.
                    var maxY = _contentContainer.ActualHeight - rect.Height;

                    //image height bigger than screen, pan to screen bounds
                    if (rect.Top > 0)
                    {
                        matrix.OffsetY -= rect.Top; //top
                    }

                    if (rect.Top < maxY)
                    {
                        matrix.OffsetY += maxY - rect.Top; //bottom
                    }
                }

                // The same centring or clamping is applied horizontally, independently of the
                // vertical result.
                if (_contentContainer.ActualWidth > rect.Width)
                {
                    //centre horizontally
                    var translateX = (_contentContainer.ActualWidth - rect.Width) / 2;
                    matrix.OffsetX -= rect.Left - translateX;
                }
                else
                {
                    var maxX = _contentContainer.ActualWidth - rect.Width;

                    //image width bigger than screen, pan to screen bounds
                    if (rect.Left > 0)
                    {
                        matrix.OffsetX -= rect.Left; //left
                    }

                    if (rect.Left < maxX)
                    {
                        matrix.OffsetX += maxX - rect.Left; //right
                    }
                }
            }

            // The adjusted matrix is returned. _transform holds the unadjusted input until the
            // caller assigns this result.
            return matrix;
        }

        FrameworkElement FindContent()
        {
            // Uses the first visible Image among the visual descendants when there is one, so an
            // image is fitted by its own bounds. Otherwise the presenter is measured.
            FrameworkElement content = this.FindVisualChildren<Image>().FirstOrDefault(x => x.IsVisible);
            content ??= _content;
            return content;
        }

        #endregion

        #region Controls

        void ControlTimerOnTick(object sender, EventArgs e)
        {
            HideControls();
        }

        void ShowControlsTimed()
        {
            ShowControls();
            // Each interaction restarts the countdown, because ShowControls stops the timer first.
            StartControlVisibilityTimer();
        }

        void ShowControls()
        {
            if (!IsScalingEnabled)
            {
                return;
            }

            StopControlVisibilityTimer();
            AreControlsVisible = true;

            // Focus is moved here so the zoom and pan key bindings on this control receive key
            // presses.
            if (!IsKeyboardFocusWithin)
            {
                Keyboard.Focus(this);
            }
        }

        void HideControls()
        {
            if (!IsScalingEnabled)
            {
                return;
            }

            StopControlVisibilityTimer();
            AreControlsVisible = false;
        }

        void StartControlVisibilityTimer()
        {
            // Starting is skipped while scaling is off or while the timer is already running.
            if (_controlVisibilityTimer is { IsEnabled: false } && IsScalingEnabled)
            {
                _controlVisibilityTimer.Interval = s_controlHideTime;
                _controlVisibilityTimer.Start();
            }
        }

        void StopControlVisibilityTimer()
        {
            if (_controlVisibilityTimer is { IsEnabled: true })
            {
                _controlVisibilityTimer.Stop();
            }
        }

        #endregion
    }
}
