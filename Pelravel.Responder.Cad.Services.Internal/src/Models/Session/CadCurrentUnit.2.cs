/*
 * Tracks the unit a session is working as. Built from a UnitHandle, it obtains a reference to the
 * matching CadUnit through the context's model reference service and keeps that unit's IsCurrent
 * flag in step. The flag is never written directly: each change is queued on the update context
 * and runs after the update finishes. UpdateIsCurrent re-marks the unit when the current unit id
 * changes, and RemoveReference releases the held reference.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session
{
    public class CadCurrentUnit : ICadCurrentUnit
    {
        /// <summary>
        /// Null when the handle or its key was null, and every member below tolerates that.
        /// </summary>
        private readonly ICadEntityReference<CadUnit> _unitReference;

        public CadCurrentUnit(UnitHandle handle, ICadContextInternal context, ICadUpdateContext updateContext)
        {
            Handle = handle;
            var unitKey = handle?.Key;
            if (unitKey != null)
            {
                _unitReference = context.ModelReferenceService.GetUnitReference(unitKey);
                // A newly built current unit marks itself current straight away, but the write
                // waits until the update context runs its post-update actions.
                UpdateUnitIsCurrent(true, updateContext);
            }

            CallSign = handle?.CallSign;
        }

        public string CallSign { get; }

        public ICadUnit Unit => _unitReference?.Entity;

        public UnitHandle Handle { get; }

        public void UpdateIsCurrent(string unitId, ICadUpdateContext updateContext)
        {
            var unit = _unitReference?.Entity;
            if (unit != null)
            {
                // This is an ordinal string comparison, so any other id clears the flag instead of
                // setting it.
                var currentUnit = string.Equals(unitId, unit.UnitId);
                UpdateUnitIsCurrent(currentUnit, updateContext);
            }
        }

        private void UpdateUnitIsCurrent(bool isCurrent, ICadUpdateContext updateContext)
        {
            // The entity is read again inside the deferred action, so if the reference no longer
            // resolves when the action runs, the flag is left untouched.
            updateContext.RunActionPostUpdate(() =>
            {
                var unit = _unitReference?.Entity;
                if (unit != null)
                {
                    unit.IsCurrent = isCurrent;
                }
            });
        }

        public void RemoveReference()
        {
            _unitReference?.RemoveReference();
        }
    }
}
