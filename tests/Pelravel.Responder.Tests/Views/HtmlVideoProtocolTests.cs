/*
 * Checks the messages that the video control exchanges with its embedded page by serializing them
 * with Newtonsoft.Json and inspecting the result. Init must carry the source, the token and a
 * SingleSource flag. Position commands must send seconds formatted independently of the current
 * culture. Status parsing must read the state enum by name and leave an absent duration null.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.Views.Controls.Video;
using Xunit;

namespace Pelravel.Responder.Tests.Views;

/// <summary>
/// The messages the video player exchanges with its embedded page, in the JSON form that crosses
/// the WebView boundary.
/// </summary>
public class HtmlVideoProtocolTests
{
    [Fact]
    public void Init_CarriesTheSourceTokenAndWhetherItIsDash()
    {
        var source = new MediaSource(new Uri("https://cameras.test/live.mpd"), MediaSourceType.Dash, authToken: "token-1");

        var message = JObject.Parse(JsonConvert.SerializeObject(HtmlMessage.Init(source)));

        Assert.Equal("init", (string?)message["Command"]);
        Assert.Equal("https://cameras.test/live.mpd", (string?)message["CommandParameter"]!["Source"]);
        Assert.Equal("token-1", (string?)message["CommandParameter"]!["AccessToken"]);
        Assert.True((bool)message["CommandParameter"]!["SingleSource"]!);
        // A MediaSource built from the URI alone serializes SingleSource as false.
        Assert.False((bool)JObject.Parse(JsonConvert.SerializeObject(HtmlMessage.Init(new MediaSource(source.Uri))))["CommandParameter"]!["SingleSource"]!);
    }

    [Fact]
    public void PositionMessages_SendInvariantSeconds_RelativeAndAbsolute()
    {
        var previous = CultureInfo.CurrentCulture;
        // German culture uses a comma decimal separator, so culture-bound formatting would yield
        // "-2,5". The finally block restores the culture for other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // -2500 ms becomes "-2.5" seconds, and 75500 ms becomes "75.5".
            var move = HtmlMessage.MovePosition(-2500);
            var set = HtmlMessage.SetPosition(TimeSpan.FromMilliseconds(75500));

            Assert.Equal(("movePos", "-2.5"), (move.Command, move.CommandParameter));
            Assert.Equal(("setPos", "75.5"), (set.Command, set.CommandParameter));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void Status_ReadsTheStateByNameAndNullableTimes()
    {
        var status = JsonConvert.DeserializeObject<HtmlVideoStatus>("{\"currentTime\":12.5,\"state\":\"Buffering\"}")!;

        Assert.Equal(HtmlVideoState.Buffering, status.state);
        Assert.Equal(12.5, status.currentTime);
        // duration is missing from the JSON and stays null.
        Assert.Null(status.duration);
    }
}
