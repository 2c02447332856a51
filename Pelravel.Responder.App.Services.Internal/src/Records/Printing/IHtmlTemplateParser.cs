/*
 * Takes an HTML template stream and a form, and returns a stream holding the populated template.
 */
using Pelravel.Responder.App.Services.Records.Model;
using System.IO;

namespace Pelravel.Responder.App.Services.Internal.Records.Printing
{
    public interface IHtmlTemplateParser
    {
        Stream PopulateTemplate(Stream template, IForm form);
    }
}
