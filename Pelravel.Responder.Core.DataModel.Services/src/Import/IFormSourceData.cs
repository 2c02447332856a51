/*
 * Describes where imported form data came from: an optional document ID, optional form info, and a
 * local flag.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public interface IFormSourceData
{
	string? DocumentId { get; }

	IFormInfo? FormInfo { get; }

	bool IsLocal { get; }
}
