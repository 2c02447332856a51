/*
 * Lists the sixteen items a workflow binding can refer to, each with its JSON string. They include
 * signatures, ticket, case and incident numbers, receipt flags, victim contact details, court data
 * and the primary officer.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// OfficerSignature is 0 and PrimaryOfficer is 15; adding items only at the end keeps the existing
/// integer values.
/// </summary>
public enum WorkflowBindingItem
{
	[EnumMember(Value = "officerSignature")] OfficerSignature,
	[EnumMember(Value = "recipientSignature")] RecipientSignature,
	[EnumMember(Value = "ticketNumber")] TicketNumber,
	[EnumMember(Value = "caseNumber")] CaseNumber,
	[EnumMember(Value = "isReceiptRequired")] IsReceiptRequired,
	[EnumMember(Value = "hasIssuedReceipt")] HasIssuedReceipt,
	[EnumMember(Value = "victimEmail")] VictimEmail,
	[EnumMember(Value = "victimTelephone")] VictimTelephone,
	[EnumMember(Value = "receiptVictimData")] ReceiptVictimData,
	[EnumMember(Value = "receiptFormData")] ReceiptFormData,
	[EnumMember(Value = "isWebPortalReceiptAllowed")] IsWebPortalReceiptAllowed,
	[EnumMember(Value = "incidentNumber")] IncidentNumber,
	[EnumMember(Value = "court")] Court,
	[EnumMember(Value = "courtDate")] CourtDate,
	[EnumMember(Value = "responseDate")] ResponseDate,
	[EnumMember(Value = "primaryOfficer")] PrimaryOfficer
}
