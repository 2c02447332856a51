/*
 * Provides a way to obtain form values without depending on where they come from. A value source
 * reports a DataType, formats its current value, and raises InternalValueChanged with the update
 * context when its value changes. IValueSourceFactory builds sources from a fixed value, from a
 * literal string converted to the requested type, or from an expression resolved against a start
 * node. The expression can be given as text to parse or as an already parsed IExpression.
 * IVariableValueSourceProvider handles parsed variable expressions and receives the factory, so it
 * can create the sources it needs. PrintValueFormatter is the shape of a function that renders a
 * typed value with a pattern.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource
{
    /// <summary>
    /// Data type represents a wide range of user interface types. This enumeration should be used more of a guide to 
    /// the underlying <see cref="Pelravel.Responder.Core.DataModel.Services.Form.Field.ValueType"/> used internally by 
    /// fields. The primary purpose of this is to support the more complex value sources (<see cref="IValueSource"/>)
    /// and their dependent functions (coalesce etc).
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// A string of text.
        /// </summary>
        String,

        /// <summary>
        /// Number.
        /// </summary>
        Number,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Date (year, month,day).
        /// </summary>
        Date,

        /// <summary>
        /// Time with (hours, minutes, seconds).
        /// </summary>
        Time,

        /// <summary>
        /// A date (year, month, day) and time (hours, minutes, seconds, offset).
        /// </summary>
        Timestamp,
        
        /// <summary>
        /// A YearMonth with (year, month).
        /// </summary>
        YearMonth,

        /// <summary>
        /// Coordinate.
        /// </summary>
        Coordinate,

        /// <summary>
        /// An encoded string, from a bounded set of possibilities.
        /// </summary>
        CodedValue,

        /// <summary>
        /// Collection of strings.
        /// </summary>
        StringCollection,

        /// <summary>
        /// Collection of codeTables.
        /// </summary>
        CodedValueCollection,

        /// <summary>
        /// Address.
        /// </summary>
        Address,

        /// <summary>
        /// Signature.
        /// </summary>
        Signature,

        /// <summary>
        /// Photos.
        /// </summary>
        Photos,

        /// <summary>
        /// Record.
        /// </summary>
        Record,

        /// <summary>
        /// List.
        /// </summary>
        List,

        /// <summary>
        /// ListItem.
        /// </summary>
        ListItem,

        /// <summary>
        /// Age.
        /// </summary>
        Age,

        /// <summary>
        /// Height.
        /// </summary>
        Height,

        /// <summary>
        /// Weight.
        /// </summary>
        Weight,

        /// <summary>
        /// Comment.
        /// </summary>
        Comment,

        /// <summary>
        /// RichText.
        /// </summary>
        RichText
    }

    /// <summary>
    /// The untyped factory methods return this non-generic view of a value source, while the typed
    /// overloads return IValueSource&lt;T&gt;. A holder of this view can always learn the data type
    /// and print the value with a format. Listeners to InternalValueChanged receive the
    /// IFormUpdateContext of the edit that changed the value. Any changes they make in response can
    /// therefore be recorded in that same context rather than in a separate edit.
    /// </summary>
    public interface IValueSource
    {
        /// <summary>
        /// Event raised when the value changes.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalValueChanged;
        /// <summary>
        /// The DataType is a tag reported by the source and is not derived from its CLR type. The
        /// factory takes dataType and the value as separate arguments, and nothing in the
        /// signatures ties them together. For example, a constant created with DataType.Number and
        /// an int carries Number because the caller passed it. A consumer such as a coalesce
        /// function can compare tags without inspecting the generic argument.
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        /// Formats the current value using the specified format.
        /// </summary>
        /// <param name="responderFormat">Format to apply to the value.</param>
        /// <returns>The formatted value.</returns>
        string? ToFormattedString(string? responderFormat = null);
    }

    /// <summary>
    /// A value source whose current value is typed; the typed factory methods return it.
    /// </summary>
    public interface IValueSource<out T> : IValueSource, ISimpleValueSource<T>
    {
    }

    /// <summary>
    /// Constant and literal sources differ in when the value takes its type. A constant takes a
    /// ready T and returns it unchanged. A literal takes a string that is converted to T, so a date
    /// written as text in configuration goes through the literal path. Each expression method comes
    /// in a string form and an IExpression form; the string form parses first, so callers that
    /// already hold a parsed expression skip that step. The typed overloads return
    /// IValueSource&lt;T&gt;, while the untyped ones return IValueSource, whose DataType the caller
    /// can inspect to decide how to handle the result.
    /// </summary>
    public interface IValueSourceFactory
    {
        /// <summary>
        /// Creates a constant value source with the specified value.
        /// </summary>
        /// <typeparam name="T">Type of the value.</typeparam>
        /// <param name="dataType">Data type of the value.</param>
        /// <param name="constantValue">Fixed value to return by the value source.</param>
        /// <returns>Constant value.</returns>
        IValueSource<T> CreateConstantValueSource<T>(DataType dataType, T constantValue);

        /// <summary>
        /// Creates a literal value source with the specified literal value which will be converted to the desired type.
        /// </summary>
        /// <typeparam name="T">Type of the value.</typeparam>
        /// <param name="dataType">Data type of the value.</param>
        /// <param name="literalValue">Literal valuie to evaluate and convert into desired type.</param>
        /// <returns>Normalized literal value.</returns>
        IValueSource<T> CreateLiteralValueSource<T>(DataType dataType, string literalValue);

        /// <summary>
        /// Parses the expression into a sophisticated object graph and creates a value source that evaluates the expression.
        /// </summary>
        /// <param name="startNode">Starting node on top of which the values are referenced using the expression.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>A dynamic value source corresponding to the result of evaluating the expression.</returns>
        IValueSource CreateExpressionValueSource(INode startNode, string expression);

        /// <summary>
        /// Creates a value source that evaluates the expression.
        /// </summary>
        /// <param name="startNode">Starting node on top of which the values are referenced using the expression.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>A dynamic value source corresponding to the result of evaluating the expression.</returns>
        IValueSource CreateExpressionValueSource(INode startNode, IExpression expression);

        /// <summary>
        /// Parses the expression into a sophisticated object graph and creates a value source that evaluates the expression.
        /// </summary>
        /// <param name="startNode">Starting node on top of which the values are referenced using the expression.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>A value source corresponding to the result of evaluating the expression.</returns>
        IValueSource<T> CreateExpressionValueSource<T>(INode startNode, string expression);

        /// <summary>
        /// Creates a value source that evaluates the expression.
        /// </summary>
        /// <param name="startNode">Starting node on top of which the values are referenced using the expression.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>A dynamic value source corresponding to the result of evaluating the expression.</returns>
        IValueSource<T> CreateExpressionValueSource<T>(INode startNode, IExpression expression);
    }

    /// <summary>
    /// Represents an expression used to refer to a run-time determined collection of strings for which a specialised
    /// interface is exposed.
    /// </summary>
    public interface IVariableValueSourceProvider
    {
        /// <summary>
        /// Create a variable value source.
        /// </summary>
        /// <param name="startNode">Initial node of the sub-form context on whose top the value would be evaluated.</param>
        /// <param name="variableExpression">parsed variable expression object graph.</param>
        /// <param name="factory"><see cref="IValueSourceFactory"/> to create code filter sources.</param>
        IValueSource CreateVariableValueSource(INode startNode, IVariableExpression variableExpression, IValueSourceFactory factory);
    }

    /// <summary>
    /// Formats a value for printing using the specified pattern.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    /// <param name="value">Value to format.</param>
    /// <param name="pattern">Pattern to apply.</param>
    /// <returns>The formatted value.</returns>
    public delegate string PrintValueFormatter<T>(T value, string pattern);
}
