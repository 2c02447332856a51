/*
 * Tracks a form's victim receipt state and whether a receipt can be issued now, raising a separate
 * event when each of these changes.
 */
using static Pelravel.Responder.Core.DataModel.Services.Form.Entity.VictimReceiptState;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IVictimReceiptWorkflow
{
	event EventHandler? StateChanged;

	event EventHandler? CanIssueChanged;

	VictimReceiptState VictimReceiptState { get; }

	bool CanIssueVictimReceipt { get; }

	/// <summary>
	/// Takes the complete receipt data, victim fields included.
	/// </summary>
	void IssueVictimReceipt( IVictimReceiptData victimReceiptData );
}
