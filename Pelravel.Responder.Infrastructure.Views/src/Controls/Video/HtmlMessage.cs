/*
 * Builds the command messages that the host posts into the embedded page; each is serialized with
 * Json.NET into an object holding Command and CommandParameter and sent as a string.
 */
using System;
using System.Globalization;
using Pelravel.Responder.Infrastructure.ViewModels.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
    public class HtmlMessage
    {
        public string Command { get; set; }
        public object CommandParameter { get; set; }

        /// <summary>
        /// The init parameter carries the stream URI, the token from GetAuthToken and SingleSource,
        /// which is true only for DASH sources.
        /// </summary>
        public static HtmlMessage Init(MediaSource mediaSource)
        {
            return new HtmlMessage
            {
                Command = "init",
                CommandParameter = new
                {
                    Source = mediaSource.Uri,
                    AccessToken = mediaSource.GetAuthToken(),
                    SingleSource = mediaSource.MediaType == MediaSourceType.Dash
                }
            };
        }

        /// <summary>
        /// These are expression-bodied, so each access returns a new message instance.
        /// </summary>
        public static HtmlMessage Play => new HtmlMessage { Command = "play" };

        public static HtmlMessage Pause => new HtmlMessage { Command = "pause" };

        public static HtmlMessage Mute => new HtmlMessage { Command = "mute" };

        public static HtmlMessage UnMute => new HtmlMessage { Command = "unmute" };

        public static HtmlMessage MovePosition(double amountMilliseconds)
        {
            // Converts milliseconds to seconds as an invariant-culture string: for example, -10000
            // ms becomes "-10" and 2500 ms becomes "2.5", never with a locale comma.
            return new HtmlMessage { Command = "movePos", CommandParameter = TimeSpan.FromMilliseconds(amountMilliseconds).TotalSeconds.ToString(CultureInfo.InvariantCulture) };
        }

        public static HtmlMessage SetPosition(TimeSpan position)
        {
            return new HtmlMessage { Command = "setPos", CommandParameter = position.TotalSeconds.ToString(CultureInfo.InvariantCulture) };
        }
    }
}
