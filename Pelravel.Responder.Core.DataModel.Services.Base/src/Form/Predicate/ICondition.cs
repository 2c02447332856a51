using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate
{
    /// <summary>
    /// Represents a predicate determining a <see cref="IConditionSpec"/> is satisfied.
    /// Precisely, the implementation of this returns charactistic function representing a truth value of a predicate <see cref="IConditionSpec"/>.
    /// The key word is 'characteristic', but we already use <see cref="System.Predicate"/> for that.
    /// </summary>
    public interface ICondition
    {
        /// <summary>
        /// Event triggered when the <see cref="Value"/> property changes.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> ValueChanged;
        /// <summary>
        /// Gets the current value of the predicate. This property does not trigger evaluation, it simply reports
        /// the current value that may or may not be evaluated at the time of viewing.
        /// </summary>
        bool Value { get; }
        /// <summary>
        /// Activate the condition by listening to the variables used.
        /// </summary>
        void Activate();
        /// <summary>
        /// Deactivate the condition by unlistening from all variables.
        /// </summary>
        void Deactivate();
    }

    /// <summary>
    /// Manages a behaviour that monitors evaluated expressions and exposes the set of matching items, for a specified
    /// set of possible results and some form context.
    /// </summary>
    /// <typeparam name="TResult">The underlying result type.</typeparam>
    public interface IDynamicValues<out TResult> : IBehaviour<INode>
    {
        /// <summary>
        /// Event raised when the matching values are modified.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> MatchesChanged;
        /// <summary>
        /// Gets all of the matching values from the node context.
        /// </summary>
        IEnumerable<TResult> GetAllMatches();
    }

    /// <summary>
    /// Manages a behaviour that monitors evaluated expressions and exposes the first positively matching result,
    /// for a specified set of possible results and some form context.
    /// </summary>
    /// <typeparam name="TResult">The underlying result type.</typeparam>
    public interface IDynamicValue<TResult> : IBehaviour<INode>
    {
        /// <summary>
        /// Event raised when the matching value is modified.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> FirstMatchChanged;
        /// <summary>
        /// The default value that is returned when there are no matches on a call to <see cref="GetFirstMatchOrDefault"/>.
        /// </summary>
        TResult DefaultValue { get; }
        /// <summary>
        /// Indicates whether there is a positively matching result.
        /// </summary>
        bool HasMatch();
        /// <summary>
        /// Attempts to get the first positive match result.
        /// </summary>
        /// <param name="result">The first positive match, or a default value.</param>
        /// <returns>True if a match is found, false otherwise.</returns>
        bool TryGetFirstMatch(out TResult result);
        /// <summary>
        /// Returns the first positive match, or a default value when no result is found.
        /// </summary>
        /// <returns>The first match result, or a default value.</returns>
        TResult GetFirstMatchOrDefault();
    }
}
