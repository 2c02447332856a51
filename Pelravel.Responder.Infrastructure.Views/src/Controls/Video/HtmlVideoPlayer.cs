/*
 * Plays the stream inside a WebView2 page. On load it creates a new composition control, loads an
 * embedded HTML page with the DASH script inlined, and once navigation completes posts an init
 * message naming the source. The base class's commands become JSON messages posted to the page,
 * and the page answers with status JSON that updates PlaybackInfo, PlayerState, busy and error
 * state. The view is rebuilt on every load and disposed on every unload, and any message sent
 * while there is no CoreWebView2 is dropped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Newtonsoft.Json;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
    public class HtmlVideoPlayer : BaseVideoPlayer
    {
        /// <summary>
        /// Null until InitWebViewAsync runs and again after DisposeWebView; every method that sends
        /// or navigates checks it first.
        /// </summary>
        protected WebView2CompositionControl CompositionControl;
        private Border _compositionControlParent;

        /// <summary>
        /// Last status reported by the page; GetPlaybackPosition reads its current time.
        /// </summary>
        private HtmlVideoStatus _status;

        public HtmlVideoPlayer()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _compositionControlParent = Template.FindName("PART_MediaElementContainer", this) as Border;

            // A slider drag is applied only when it completes, as one absolute setPos message.
            if (Template.FindName("PART_PlaybackSlider", this) is PlaybackSlider playbackSlider)
            {
                playbackSlider.DragComplete += PlaybackSliderOnDragComplete;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DisposeWebView();
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await InitWebViewAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                HandleError();
            }
        }

        static HtmlVideoPlayer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HtmlVideoPlayer), new FrameworkPropertyMetadata(typeof(HtmlVideoPlayer)));
        }

        /// <summary>
        /// Unhooks the handlers before disposal so no callback reaches a disposed view, then
        /// empties the container so InitWebViewAsync can place a new view.
        /// </summary>
        public void DisposeWebView()
        {
            if (CompositionControl == null)
            {
                return;
            }

            if (CompositionControl.CoreWebView2 != null)
            {
                CompositionControl.CoreWebView2.ServerCertificateErrorDetected -= OnCoreWebView2OnServerCertificateErrorDetected;
            }

            CompositionControl.WebMessageReceived -= WebViewOnWebMessageReceived;
            CompositionControl.NavigationCompleted -= WebViewOnNavigationCompleted;
            CompositionControl.Dispose();
            CompositionControl = null;

            _compositionControlParent.Child = null;
        }

        private async Task InitWebViewAsync()
        {
            // Any previous view is disposed first, so a repeated Loaded does not leave two views
            // or duplicate handlers.
            DisposeWebView();

            CompositionControl = new WebView2CompositionControl()
            {
                DefaultBackgroundColor = Color.Transparent
            };

            _compositionControlParent.MinWidth = 10;
            _compositionControlParent.Child = CompositionControl;
            var compositionControl = CompositionControl;

            var options = new CoreWebView2EnvironmentOptions("--autoplay-policy=no-user-gesture-required"); // enable browser video autoplay

            // Passing null folders makes WebView2 use its default browser and user-data locations.
            var environment = await CoreWebView2Environment.CreateAsync(null, null, options);
            if (CompositionControl != compositionControl)
            {
                return;
            }

            await CompositionControl.EnsureCoreWebView2Async(environment);
            if (CompositionControl != compositionControl)
            {
                return;
            }

            // Handlers are attached and the page loaded only once the core exists, because
            // NavigateVideoHtml needs CoreWebView2.
            if (CompositionControl.CoreWebView2 != null)
            {
                CompositionControl.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                CompositionControl.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                CompositionControl.CoreWebView2.Settings.AreDevToolsEnabled = false;
                CompositionControl.CoreWebView2.ServerCertificateErrorDetected += OnCoreWebView2OnServerCertificateErrorDetected;
                CompositionControl.WebMessageReceived += WebViewOnWebMessageReceived;
                CompositionControl.NavigationCompleted += WebViewOnNavigationCompleted;
                NavigateVideoHtml();
            }
        }

        private void OnCoreWebView2OnServerCertificateErrorDetected(object sender, CoreWebView2ServerCertificateErrorDetectedEventArgs args)
        {
            // Certificate errors are allowed only when the source asks for it; otherwise the event
            // args are left unchanged.
            if (Source.IgnoreCertificateErrors)
            {
                args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
            }
        }

        private void WebViewOnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // The page learns its source only after it has loaded, so init is sent here; mute is
            // sent again because a Mute call made before the page existed was dropped.
            SendMessage(HtmlMessage.Init(Source));

            if (IsMuted)
            {
                SendMessage(HtmlMessage.Mute);
            }
        }

        private void WebViewOnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            HandleWebViewMessage(args);
        }

        protected virtual bool HandleWebViewMessage(CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                var message = e.TryGetWebMessageAsString();
                if (message == null || CompositionControl == null)
                {
                    return false;
                }

                try
                {
                    var newStatus = JsonConvert.DeserializeObject<HtmlVideoStatus>(message);
                    if (newStatus != null)
                    {
                        _status = newStatus;

                        // Example: {"currentTime":12.5,"duration":60,"state":"Playing"} gives a 60
                        // s duration and a 12.5 s position; a missing time counts as zero.
                        PlaybackInfo = new MediaPlaybackInfo(TimeSpan.FromSeconds(_status.duration ?? 0), TimeSpan.FromSeconds(_status.currentTime ?? 0));

                        switch (_status.state)
                        {
                            case HtmlVideoState.Paused:
                                // UpdatePlayerState records the page's state without sending Play
                                // or Pause back to the page.
                                UpdatePlayerState(VideoPlayerState.Paused);
                                break;
                            case HtmlVideoState.Playing:
                                UpdatePlayerState(VideoPlayerState.Playing);
                                HasError = false;
                                break;
                            case HtmlVideoState.Buffering:
                                UpdatePlayerState(VideoPlayerState.Buffering);
                                HasError = false;
                                break;
                            case HtmlVideoState.Error:
                                HandleError();
                                break;
                            default:
                                // An unknown state throws here; the outer catch logs it and the
                                // method returns false.
                                throw new ArgumentOutOfRangeException();
                        }

                        // Keeps IsLoading as it is and takes buffering from this report, so IsBusy
                        // clears once the page leaves Buffering.
                        UpdateIsBusy(IsLoading, _status.state == HtmlVideoState.Buffering);

                        return true;
                    }
                }
                catch (JsonReaderException)
                {
                    // Malformed JSON is rejected without logging.
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return false;
        }

        private void HandleError()
        {
            // An error clears busy, stops polling, resets the position and leaves the player
            // Paused so the controls stay visible; HasError is set last.
            UpdateIsBusy(false, false);
            StopScrubTimer();
            UpdatePlayerState(VideoPlayerState.Paused);
            PlaybackInfo = MediaPlaybackInfo.Default;

            HasError = true;
        }

        private void PlaybackSliderOnDragComplete(object sender, MediaPlaybackInfo info)
        {
            SendMessage(HtmlMessage.SetPosition(info.Position));
        }

        protected override void OnSourceChanged()
        {
            // If a page already exists, it is sent a pause before the page is reloaded for the new
            // source.
            Pause();
            PlaybackInfo = MediaPlaybackInfo.Default;
            NavigateVideoHtml();
        }

        protected override void OnPositionChanged()
        {
            // Nothing to do
        }

        protected override TimeSpan GetPlaybackPosition()
        {
            return _status?.currentTime == null ? TimeSpan.Zero : TimeSpan.FromSeconds(_status.currentTime.Value);
        }

        /// <summary>
        /// Sent as a relative movePos, unlike the absolute setPos that the slider uses.
        /// </summary>
        protected override void MovePosition(double amountMilliseconds)
        {
            SendMessage(HtmlMessage.MovePosition(amountMilliseconds));
        }

        public override void UnMute()
        {
            SendMessage(HtmlMessage.UnMute);
        }

        public override void Mute()
        {
            SendMessage(HtmlMessage.Mute);
        }

        public override void Play()
        {
            SendMessage(HtmlMessage.Play);
        }

        public override void Pause()
        {
            SendMessage(HtmlMessage.Pause);
        }

        private void SendMessage(HtmlMessage message)
        {
            if (CompositionControl?.CoreWebView2 == null)
            {
                return;
            }

            var messageString = JsonConvert.SerializeObject(message);
            CompositionControl.CoreWebView2.PostWebMessageAsString(messageString);
        }

        protected virtual void NavigateVideoHtml()
        {
            if (CompositionControl?.CoreWebView2 == null)
            {
                return;
            }

            if (Source.Uri == null)
            {
                return;
            }

            HasError = false;
            // Busy is raised before the resources are read; IsLoading then clears, but buffering
            // keeps IsBusy true until the page reports a state.
            UpdateIsBusy(true, true);
            var html = LoadHtmlResource("HtmlVideo.html");
            var dash = LoadHtmlResource("dash.all.min.js");
            if (!string.IsNullOrEmpty(html))
            {
                // The @dash marker in the page is replaced with the whole DASH script, so the
                // script travels inline with the page.
                html = html.Replace("@dash", dash);
            }

            UpdateIsBusy(false, true);
            CompositionControl.NavigateToString(html);
        }

        /// <summary>
        /// A missing resource or a read failure is logged and returns an empty string instead of
        /// throwing.
        /// </summary>
        private static string LoadHtmlResource(string name)
        {
            try
            {
                // The manifest name follows the namespace path plus the Resources folder, so
                // renaming either breaks the lookup.
                var resourceName = $"Pelravel.Responder.Infrastructure.Views.Controls.Video.Resources.{name}";
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return string.Empty;
            }
        }
    }
}
