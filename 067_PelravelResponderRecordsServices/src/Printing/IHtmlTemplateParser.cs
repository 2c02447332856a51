using Pelravel.Responder.Records.Services.Model;
using System.IO;

namespace Pelravel.Responder.Records.Services.Internal.Printing
{
    public interface IHtmlTemplateParser
    {
        Stream ParseTemplate(Stream template, IForm form);
    }
}
