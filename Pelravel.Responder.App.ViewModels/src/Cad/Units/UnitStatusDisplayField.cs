/*
 * Display field that shows a unit's status under a label, together with the time the status was
 * declared. That time can be replaced later, and the change is notified to bindings.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using System;

namespace Pelravel.Responder.App.ViewModels.Cad.Units
{
    public class UnitStatusDisplayField : DisplayFieldViewModel
    {
        /// <summary>
        /// Null when no declaration time is known.
        /// </summary>
        private DateTimeOffset? _whenDeclared;

        public UnitStatusDisplayField(string label, string status, DateTimeOffset? whenDeclared)
            : base(label, status, false)
        {
            _whenDeclared = whenDeclared;
        }

        public DateTimeOffset? WhenDeclared
        {
            get => _whenDeclared;
            set => SetProperty(ref _whenDeclared, value);
        }
    }
}
