/*
 * Supplies a fixed HTML string, set through ForHtml or Initialize, as the page to render, and
 * serves no other resources.
 */
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing.Content;

/// <summary>
/// Provides a value for the initial html path and initial html
/// </summary>
public class SimpleHtmlContent : ISimpleHtmlContent, IParameterized<string>
{
	public static SimpleHtmlContent ForHtml(string html)
	{
		var content = new SimpleHtmlContent();
		content.Initialize(html);

		return content;
	}
	
	private string? _html;

	public void Initialize(string parameter) => _html = parameter;

	public string InitialPath => "index.html";
	/// <summary>
	/// Each call returns a new UTF-8 stream, so the HTML can be read more than once; Initialize
	/// must have run first.
	/// </summary>
	public Task<Stream> GetInitialHtmlAsync() => Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(_html!)));
	public Task<Stream?> GetResourceAsync(string resourcePath) => Task.FromResult<Stream?>(null);
}
