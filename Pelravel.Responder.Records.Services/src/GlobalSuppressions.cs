// This file is used by Code Analysis to maintain SuppressMessage
// attributes that are applied to this project.
// Project-level suppressions either have no target or are given
// a specific target and scoped to a namespace, type, member, etc.

using System.Diagnostics.CodeAnalysis;


[assembly: SuppressMessage("Major Code Smell", "S2325:Methods and properties that don't access instance data should be static", Justification = "This in an instance of IIncidentRecordsService, so should access the service instance even when not using instance data.", Scope = "member", Target = "~M:Pelravel.Responder.Records.Services.Model.IncidentRecord.IncidentRecordsService.IsWorkflowIncidentRecord(System.String)~System.Boolean")]
