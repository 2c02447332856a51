/*
 * Carries the form, the print template name and the page layout that FormPrintable reads after
 * Initialize. All three are fixed at construction.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

namespace Pelravel.Responder.App.Services.Internal.Records.Printing;

public class FormPrintInput
{

    public FormPrintInput(IFormInternal form, string printTemplate, IPageLayout pageLayout)
    {
        Form = form;
        PrintTemplate = printTemplate;
        PageLayout = pageLayout;

    }
    
    public IFormInternal Form { get; }
    
    public string PrintTemplate { get; }
    
    public IPageLayout PageLayout { get; }
}
