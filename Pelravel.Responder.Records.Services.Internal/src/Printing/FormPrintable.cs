/*
 * Renders a form for printing. Initialize stores the form and the template path, and keeps the
 * template's folder as a base path. GetTemplateAsync then opens the template as a Print item and
 * runs it through the HTML parser with the form. GetResourceAsync opens files named relative to
 * that folder as Source items.
 */
using System.IO;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.Printing
{
    public class FormPrintable : IPrintable, IParameterized<IFormInternal, string>
    {
        private readonly IPrintItemRepository _printItemRepository;
        private readonly IHtmlTemplateParser _parser;

        private string _basePath;
        private string _printTemplate;
        private IFormInternal _form;

        public FormPrintable(IPrintItemRepository printItemRepository, IHtmlTemplateParser parser)
        {
            _printItemRepository = printItemRepository;
            _parser = parser;
        }

        /// <summary>
        /// Must be called before either Get method, since the template, form and base path are set
        /// only here.
        /// </summary>
        public void Initialize(IFormInternal form, string template)
        {
            _form = form;
            _printTemplate = template;
            _basePath = GetBasePath(_printTemplate);
        }

        /// <summary>
        /// Drops the last slash-separated segment, so "forms/a/print.html" yields "forms/a".
        /// </summary>
        private static string GetBasePath(string printTemplate)
        {
            var array = printTemplate.Split('/');
            return string.Join('/', array, 0, array.Length - 1);
        }

        public async Task<Stream> GetTemplateAsync()
        {
            var stream = await _printItemRepository.FindAndOpenReadStreamAsync(PrintItemType.Print, _printTemplate);
            // The parser receives the raw template stream together with the stored form and
            // returns the stream that is printed.
            return _parser.ParseTemplate(stream, _form);
        }

        public Task<Stream> GetResourceAsync(string resourceName)
        {
            // With base path "forms/a", a resource "logo.png" is looked up as "forms/a/logo.png".
            var path = _basePath + "/" + resourceName;
            return _printItemRepository.FindAndOpenReadStreamAsync(PrintItemType.Source, path);
        }
    }
}
