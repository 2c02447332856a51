/*
 * Immutable value pairing an incident comment's text with its high-priority flag; a default
 * instance has a null Comment and false priority.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;

public struct CommentTransactionValue
{
	public CommentTransactionValue(string comment, bool isHighPriority)
	{
		Comment = comment;
		IsHighPriority = isHighPriority;
	}

	public string Comment { get; }

	public bool IsHighPriority { get; }
}
