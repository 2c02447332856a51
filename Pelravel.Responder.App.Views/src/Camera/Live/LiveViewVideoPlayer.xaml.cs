/*
 * Plays a live camera stream inside a WebView2 page by exchanging SDP session descriptions with
 * embedded HTML. Setting SdpOffer serializes it to JSON and posts it to the page, and the page's
 * reply arrives as a web message that is stored in SdpAnswer for bindings to read.
 * NavigateVideoHtml loads the page from an embedded resource, and the web view must exist before
 * an offer can reach it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Core.Camera.Services;
using Newtonsoft.Json;

using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.Views.Controls.Video;

namespace Pelravel.Responder.App.Views.Camera.Live;

public class LiveViewVideoPlayer : HtmlVideoPlayer
{
    /// <summary>
    /// Every change, including a reset to null, runs PostSdpOffer through OnSdpOfferChanged.
    /// </summary>
    public static readonly DependencyProperty SdpOfferProperty =
        DependencyProperty.Register(
            nameof(SdpOffer), typeof(LiveStreamInfo?), typeof(LiveViewVideoPlayer),
            new PropertyMetadata(defaultValue: null, OnSdpOfferChanged));

    public static readonly DependencyProperty SdpAnswerProperty =
        DependencyProperty.Register(
            nameof(SdpAnswer), typeof(string), typeof(LiveViewVideoPlayer),
            new PropertyMetadata(defaultValue: null));

    public LiveStreamInfo? SdpOffer
    {
        get => (LiveStreamInfo?)GetValue(SdpOfferProperty);
        set => SetValue(SdpOfferProperty, value);
    }

    public string SdpAnswer
    {
        get => (string)GetValue(SdpAnswerProperty);
        set => SetValue(SdpAnswerProperty, value);
    }

    private static void OnSdpOfferChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is LiveViewVideoPlayer player)
        {
            player.PostSdpOffer();
        }
    }

    private void PostSdpOffer()
    {
        if (SdpOffer is not null)
        {
            // If CoreWebView2 has not been created yet, the null-conditional calls drop the offer
            // silently, and this class never resends it.
            string message = JsonConvert.SerializeObject(SdpOffer);
            CompositionControl?.CoreWebView2?.PostWebMessageAsString(message);
        }
        else
        {
            // A cleared offer stops playback: the state goes to Paused and both busy flags are
            // reset to false.
            UpdatePlayerState(VideoPlayerState.Paused);
            UpdateIsBusy(false, false);
        }
    }

    protected override void PlayPausePressed(object sender, ExecutedRoutedEventArgs e)
    {
        // With no offer yet, pressing play only switches the state to Playing, marks the player
        // busy and skips the base handler; every other case gets the base play and pause
        // behaviour.
        if (SdpOffer is null && PlayerState == VideoPlayerState.Paused)
        {
            UpdatePlayerState(VideoPlayerState.Playing);
            UpdateIsBusy(IsLoading, true);
            e.Handled = true;
        }
        else
        {
            base.PlayPausePressed(sender, e);
        }
    }

    protected override bool HandleWebViewMessage(CoreWebView2WebMessageReceivedEventArgs e)
    {
        // The base class gets the first chance at each message; whatever it leaves unhandled is
        // taken as the SDP answer, so every message ends up reported as handled.
        if (base.HandleWebViewMessage(e)) return true;

        SdpAnswer = e.TryGetWebMessageAsString();

        return true;
    }

    protected override void NavigateVideoHtml()
    {
        if (CompositionControl?.CoreWebView2 == null) return;

        // Clears any earlier error before the page is reloaded.
        HasError = false;

        string html = LoadHtmlResource("live-streamer.html");
        CompositionControl.NavigateToString(html);
        UpdateIsBusy(false, false);
    }

    private static string LoadHtmlResource(string name)
    {
        try
        {
            // Manifest resource names are the default namespace plus the folder path plus the file
            // name, so the HTML file must stay an embedded resource in this folder.
            string resourceName = "Pelravel.Responder.App.Views.Camera.Live." + name;
            using Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            using StreamReader reader = new(stream!);
            return reader.ReadToEnd();
        }
        catch (Exception e)
        {
            // A missing resource yields a null stream, and the StreamReader constructor then
            // throws; the error is only written to the console and an empty string is returned.
            Console.WriteLine(e);
            return string.Empty;
        }
    }
    /// <summary>
    /// The body is empty, so seek requests that reach this override have no effect.
    /// </summary>
    protected override void MovePosition(double amountMilliseconds)
    {
    }
}
