/*
 * Live view of one incident record's availability, keyed by case number, with an event so that
 * holders can react when availability changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.IncidentRecord;

/// <summary>
/// Represents a reference to an Incident Record’s (IR) availability state, identified by case number.
/// <para>
/// This interface allows consumers to inspect the current availability of an IR without exposing
/// implementation details of the underlying lifecycle or dispatch system.
/// </para>
/// </summary>
/// <remarks>
/// Availability reflects whether this document is authorized to modify the referenced IR.
/// This is determined by dispatch mode, IR lifecycle state, or administrative control.
/// For example, of a FD agency didn't receive an IR from ECC, then their document is not available to
/// be submitted.
/// </remarks>
public interface IIncidentRecordAvailabilityReference
{
	/// <summary>
	/// Raised when availability changes; the event carries no new value, so handlers read
	/// IsAvailable again.
	/// </summary>
	event EventHandler? AvailableChanged;

	/// <summary>
	/// Gets the case number associated with this Incident Record.
	/// </summary>
	string CaseNumber { get; }

	/// <summary>
	/// Gets a value indicating whether the Incident Record is currently available for modifications.
	/// </summary>
	bool IsAvailable { get; }
}
