using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IFormCopyInfo
{
    string? DocumentId { get; }
    FormCategory FormCategory { get; }

    /// <summary>
    ///     Denotes whether the form was copied from a local form, or a previously saved form
    ///     LocalForm:  https://localhost:5001/forms/8312c5d6-ang5-exi-bfd1-b88df5b93481?isLocalCopy=true&isCopy=true
    ///     SavedForm:  https://localhost:5001/forms/8312c5d6-ang5-exi-bfd1-b88df5b93481?isLocalCopy=false&isCopy=true
    /// </summary>
    bool IsLocal { get; }

    /// <summary>
    ///     returns the case number if the nibrs events is incident and null if the nibrs events is arrest.
    /// </summary>
    string? CaseNumber { get; }
}
