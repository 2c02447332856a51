/*
 * Serves a saved form as printable web content. A caller first passes a FormPrintInput to
 * Initialize. The printer then asks for the initial HTML, which is the named print template filled
 * in with the form. It also asks for any resources the page references. Both the template and the
 * resources are opened from the print item repository.
 */
using System.IO;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Printing;

public class FormPrintable : IPrintable, IWebContent, IParameterized<FormPrintInput>
{
    private readonly IPrintItemRepository _printItemRepository;
    private readonly IHtmlTemplateParser _parser;
    private FormPrintInput _input;

    public FormPrintable(IPrintItemRepository printItemRepository, IHtmlTemplateParser parser)
    {
        _printItemRepository = printItemRepository;
        _parser = parser;
    }
    /// <summary>
    /// Must run before the layout, path or HTML members are used, because they all read the stored
    /// input.
    /// </summary>
    public void Initialize(FormPrintInput input)
    {
        _input = input;
    }

    public IWebContent Content => this;

    public IPageLayout PageLayout => _input.PageLayout;

    public string InitialPath => _input.PrintTemplate;

    public async Task<Stream> GetInitialHtmlAsync()
    {
        var templateStream = await _printItemRepository.FindAndOpenReadStreamAsync(PrintItemType.Template, _input.PrintTemplate);
        return _parser.PopulateTemplate(templateStream, _input.Form);
    }

    /// <summary>
    /// Resource paths are looked up as print resources, not as templates.
    /// </summary>
    public Task<Stream> GetResourceAsync(string resourcePath)
    {
        return _printItemRepository.FindAndOpenReadStreamAsync(PrintItemType.Resource, resourcePath);
    }
    
}
