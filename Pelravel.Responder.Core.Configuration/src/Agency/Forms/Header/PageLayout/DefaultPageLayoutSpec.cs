/*
 * Default page layout, defined by its margins alone.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public class DefaultPageLayoutSpec : BasePageLayoutSpec
{
    public DefaultPageLayoutSpec() : base(PageLayoutType.Default) { }
}
