using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    /// <summary>
    /// Represents a validation sourced from a specification that is attached to a field and is capable of raising 
    /// issues with appropriate stage flags, position indicators, and effective sources.
    /// </summary>
    public interface IAttachedValidation : IDisposable
    {
        /// <summary>
        /// Event triggered when the <see cref="IsValid"/> or <see cref="IsOnline"/> property changes.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> AttachedValidationChanged;

        /// <summary>
        /// Property indicating whether the attached validation is valid based on the condition and field value.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Create an issue that represents the attached validation.
        /// </summary>
        /// <returns>A fully populated issue.</returns>
        Issue CreateIssue();

        /// <summary>
        /// Property indicating whether the attached validation is online.
        /// </summary>
        bool IsOnline { get; }
    }
}
