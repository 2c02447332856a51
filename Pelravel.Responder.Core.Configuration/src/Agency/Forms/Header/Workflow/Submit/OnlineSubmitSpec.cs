/*
 * Online submit spec with no settings beyond type and mode.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

public class OnlineSubmitSpec : BaseSubmitSpec
{
    public OnlineSubmitSpec() : base(SubmitType.Online) { }
}
