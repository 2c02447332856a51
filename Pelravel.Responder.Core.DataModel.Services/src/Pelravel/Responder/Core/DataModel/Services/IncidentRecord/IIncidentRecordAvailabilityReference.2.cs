/*
 * Refers to an incident record by its case number and exposes whether it is available, with an
 * event for changes.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.IncidentRecord;

public interface IIncidentRecordAvailabilityReference
{
	string CaseNumber { get; }
	bool IsAvailable { get; }
	event EventHandler AvailableChanged;
}
