/*
 * Code table of workflow recipients, filled once in the constructor from a workflow control's
 * steps. Each user or group assignment becomes one Code. Users are looked up through the field
 * context's code table service, and groups are built from the assignment's own id and name. The
 * codes are held three ways: a flat Codes list without duplicates, CodesById covering all steps,
 * and CodesByStepId, where each step has its own map sharing the same Code instances.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class RecipientCodeTable : CodeTable
    {
        private readonly ILogger _logger;
        private readonly IFieldContext _fieldContext;

        public RecipientCodeTable(
            ILogger logger,
            IFieldContext fieldContext,
            WorkflowControl workflowControl)
        {
            _logger = logger;
            _fieldContext = fieldContext;
            // The collections are created before CreateRecipientCodes runs, since it fills all
            // three.
            CodesById = new Dictionary<string, Code>();
            CodesByStepId = new Dictionary<string, IReadOnlyDictionary<string, Code>>();
            Codes = new List<Code>();
            Name = "assignmentIds";
            CreateRecipientCodes(workflowControl);
        }

        public Dictionary<string, Code> CodesById { get; }

        // StepId to <Id, Code> dictionary
        public Dictionary<string, IReadOnlyDictionary<string, Code>> CodesByStepId { get; }

        private void CreateRecipientCodes(WorkflowControl workflowControl)
        {
            var idWithError = new HashSet<string>();
            foreach (var step in workflowControl.Steps)
            {
                var codesById = new Dictionary<string, Code>();
                // Every step gets an entry, even one with no assignments or whose assignments all
                // fail, so a lookup by any step id finds a map, possibly empty. A repeated step id
                // replaces the earlier step's map.
                CodesByStepId[step.StepId] = codesById;
                if (step.Assignments is null) continue;

                foreach (var assignment in step.Assignments)
                {
                    // An id already seen in an earlier step reuses its Code. For example, user U
                    // assigned in steps A and B gives one Code, which appears in both step maps
                    // and once in Codes.
                    if (CodesById.TryGetValue(assignment.Id, out var code))
                    {
                        codesById[assignment.Id] = code;
                        continue;
                    }

                    // A failed id stays out of every step map for the rest of this build.
                    if (idWithError.Contains(assignment.Id))
                    {
                        // We previously tried to create a code for this assignment but failed,
                        // so we won't try again
                        continue;
                    }

                    // An assignment that is neither user nor group throws NotSupportedException
                    // out of the constructor, rather than being recorded as a failed id.
                    code = CreateRecipientCode(assignment);
                    if (code is null)
                    {
                        idWithError.Add(assignment.Id);
                        continue;
                    }

                    CodesById[assignment.Id] = code;
                    codesById[assignment.Id] = code;
                    Codes.Add(code);
                }
            }
        }

        private Code CreateRecipientCode(WorkflowAssignment assignment)
        {
            return assignment switch
            {
                UserWorkflowAssignment userAssignment => CreateUserCode(userAssignment),
                GroupWorkflowAssignment groupWorkflowAssignment => CreateGroupCode(groupWorkflowAssignment),
                _ => throw new NotSupportedException($"Unexpected workflow assignment: {assignment}")
            };
        }

        private Code CreateUserCode(UserWorkflowAssignment assignment)
        {
            var code = _fieldContext.CodeTableService.GetUserByUuid(assignment.Id);
            if (code is null)
            {
                // The error is logged without the id, and null is returned, which the caller
                // records as a failed id.
                _logger.LogError("Personnel not found.");
            }

            return code;
        }

        /// <summary>
        /// The group's id fills Id, ExternalId and a uuid attribute, and its name fills Code1,
        /// Description and DisplayValue. The code is then passed through
        /// SubmissionFormConfig.AddDefaultCodeValues, and that result is returned.
        /// </summary>
        private static Code CreateGroupCode(GroupWorkflowAssignment assignment)
        {
            return SubmissionFormConfig.AddDefaultCodeValues(new Code
            {
                Id = assignment.Id,
                ExternalId = assignment.Id,
                Code1 = assignment.Name,
                Description = assignment.Name,
                DisplayValue = assignment.Name,
                Attributes =
                [
                    new CodeAttribute
                    {
                        Name = "uuid",
                        Value = assignment.Id
                    }
                ]
            });
        }
    }
}
