namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
/// The state of the victim receipt for a form.
/// </summary>
public enum VictimReceiptState
{
	/// <summary>
	/// The victim receipt has not been issued.
	/// </summary>
	NotIssued,
	/// <summary>
	/// The victim receipt has been issued.
	/// </summary>
	Issued,
	/// <summary>
	/// Victim receipts do not need to be issued at the current stages in this form.
	/// </summary>
	NotApplicable,
	/// <summary>
	/// This form does not require a victim receipt.
	/// If a form is intended to be used with victim receipts, this state will not happen.
	/// </summary>
	Invalid
}
