/*
 * Builds, from the currently available spec, maps of a form's primitive fields that carry a
 * workflow binding, grouped by binding item, and caches them both per form name and per binding
 * item. Both public lookups take one shared lock, check their cache, and on a miss walk each
 * form's sections recursively through composite fields to collect the bound primitives. Unload
 * clears both caches under the same lock, so the next lookup rebuilds from whatever spec is then
 * available.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class WorkflowProvider : IWorkflowProvider, ISessionAware
    {
        private readonly Dictionary<string, IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo>> _formNameToWorkflowInfo;
        private readonly Dictionary<WorkflowBindingItem, IReadOnlyList<WorkflowInfo>> _workflowBindingToWorkflowInfo;
        private readonly ILogger<WorkflowProvider> _logger;
        private readonly ISpecService _specService;
        /// <summary>
        /// One lock is shared by both lookups and Unload, so filling a cache and clearing it never
        /// interleave.
        /// </summary>
        private readonly object _lock;

        public WorkflowProvider(ILogger<WorkflowProvider> logger, ISpecService specService)
        {
            _logger = logger;
            _specService = specService;
            _lock = new object();

            _formNameToWorkflowInfo = new Dictionary<string, IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo>>();
            _workflowBindingToWorkflowInfo = new Dictionary<WorkflowBindingItem, IReadOnlyList<WorkflowInfo>>();
        }

        public IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo> GetWorkflowInfoByFormName(string formName)
        {
            lock (_lock)
            {
                // A stored null, from a missing spec, counts as a miss, so the lookup is retried
                // on a later call.
                if (_formNameToWorkflowInfo.TryGetValue(formName, out var cached) && cached != null)
                {
                    return cached;
                }

                var value = CreateWorkflowInfo(formName);

                // An unknown form name yields an empty dictionary, which is cached like any other
                // result and stays until Unload.
                _formNameToWorkflowInfo[formName] = value;
                return value;
            }
        }

        public IReadOnlyList<WorkflowInfo> GetWorkflowInfoByWorkflowBinding(WorkflowBindingItem workflowBindingItem)
        {
            lock (_lock)
            {
                if (_workflowBindingToWorkflowInfo.TryGetValue(workflowBindingItem, out var cached) && cached != null)
                {
                    return cached;
                }

                var value = CreateWorkflowInfo(workflowBindingItem);

                _workflowBindingToWorkflowInfo[workflowBindingItem] = value;
                return value;
            }
        }

        private IReadOnlyList<WorkflowInfo> CreateWorkflowInfo(WorkflowBindingItem workflowBindingItem)
        {
            var spec = _specService.AvailableSpec;

            if (spec?.Forms?.Values == null)
            {
                _logger.LogError("Spec not available.");
                return null;
            }

            // Rebuilds every form's binding map and keeps only the keys that compare equal with
            // ==, giving at most one WorkflowInfo per form; two forms that both bind item X give a
            // list of two. If no form binds the item, the result is an empty list, and that is
            // cached.
            return spec.Forms.Values
                .SelectMany(form => CreateWorkflowInfoFromForm(form)
                    .Where(x => x.Key == workflowBindingItem))
                .Select(x => x.Value)
                .ToList();
        }

        private IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo> CreateWorkflowInfo(string formName)
        {
            var spec = _specService.AvailableSpec;

            if (spec?.Forms?.Values == null)
            {
                _logger.LogError("Spec not available.");
                return null;
            }

            // If several forms share a name, the first one wins; if none matches, form is null and
            // an empty map comes back.
            var form = spec.Forms.Values.FirstOrDefault(x => x.Name == formName);
            return CreateWorkflowInfoFromForm(form);
        }

        private IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo> CreateWorkflowInfoFromForm(FormSpec formSpec)
        {
            if (formSpec == null)
            {
                _logger.LogError("Form not available.");
                return new Dictionary<WorkflowBindingItem, WorkflowInfo>();
            }

            // Grouping makes the keys distinct before ToDictionary, so it cannot throw on a
            // duplicate key; fields sharing one item go into a single WorkflowInfo in traversal
            // order.
            return formSpec.Sections
                .SelectMany(GetWorkflowFieldSpec)
                .GroupBy(x => x.WorkflowBinding.Item)
                .ToDictionary(x => x.Key, x => new WorkflowInfo(formSpec, x.Key, x.ToList()));
        }

        /// <summary>
        /// Goes depth-first and keeps field order. A composite is never yielded itself, only its
        /// bound primitive descendants, and primitives without a binding are skipped.
        /// </summary>
        private IEnumerable<IPrimitiveFieldSpec> GetWorkflowFieldSpec(IFieldSpec fieldSpec)
        {
            if (fieldSpec is ICompositeFieldSpec composite)
            {
                foreach (var child in composite.Fields)
                {
                    foreach (var primitive in GetWorkflowFieldSpec(child))
                    {
                        yield return primitive;
                    }
                }
            }
            else if (fieldSpec is IPrimitiveFieldSpec primitive && primitive.WorkflowBinding != null)
            {
                yield return primitive;
            }
        }

        /// <summary>
        /// Only clears the caches; the provider stays usable and refills them lazily.
        /// </summary>
        public void Unload()
        {
            lock (_lock)
            {
                _formNameToWorkflowInfo.Clear();
                _workflowBindingToWorkflowInfo.Clear();
            }
        }
    }
}
