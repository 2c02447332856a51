/*
 * A form's id: the document id its meta data carries.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Records
{
    public partial class Form
    {
        public string GetId() => Meta?.DocumentId!;
    }

    public partial class FormV3
    {
        public string GetId() => Meta?.DocumentId!;
    }
}
