/*
 * Checks two steps of the print path. PdfStreamToEmbeddedHtmlAsync must carry the PDF bytes as a
 * base64 data URI in its page. The parameterized factory must build an ISimpleHtmlContent that
 * serves the given string as its initial page and has no other resources.
 */
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Infrastructure.Platform.Internal.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Xunit;

namespace Pelravel.Responder.Tests.Platform;

/// <summary>
/// The print preview of a PDF: the PDF is embedded in an HTML page, which is handed to the web
/// renderer as simple HTML content.
/// </summary>
public class PrintContentTests
{
    [Fact]
    public async Task EmbeddedPdf_IsAPageCarryingThePdfAsBase64()
    {
        // The bytes only need to round-trip: the expected text is built from the same array, so
        // its content does not matter.
        var pdf = Encoding.ASCII.GetBytes("%PDF-1.7 test");

        var html = await PrintJob.PdfStreamToEmbeddedHtmlAsync(new MemoryStream(pdf), NullLogger.Instance);

        // Checks only that the data URI appears somewhere in the page, not the rest of its markup.
        Assert.Contains("data:application/pdf;base64," + Convert.ToBase64String(pdf), html);
    }

    [Fact]
    public async Task SimpleHtmlContent_FromTheFactory_ServesItsHtmlAsTheInitialPage()
    {
        // Both the util and the platform registrations are added, so that the factory can build
        // the content type.
        var factory = new ServiceCollection()
            .AddLogging()
            .AddUtilInfrastructureComponents()
            .AddPlatformInfrastructureComponents()
            .BuildServiceProvider()
            .GetRequiredService<IParameterizedFactory>();

        // The string is the creation parameter and becomes the page's HTML.
        var content = factory.Create<ISimpleHtmlContent, string>("<p>form</p>");

        using var reader = new StreamReader((await content.GetInitialHtmlAsync())!);
        Assert.Equal("<p>form</p>", await reader.ReadToEndAsync());
        // A path below InitialPath that was never supplied resolves to null.
        Assert.Null(await content.GetResourceAsync(content.InitialPath + "/logo.png"));
    }
}
