/*
 * Kinds of value a value source holds; the members have implicit values from String = 0 to Comment
 * = 20, so inserting a member shifts the values of those after it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public enum DataType
{
    String,
    Number,
    Boolean,
    Date,
    Time,
    Timestamp,
    YearMonth,
    Coordinate,
    CodedValue,
    StringCollection,
    CodedValueCollection,
    Address,
    Signature,
    Photos,
    Record,
    List,
    ListItem,
    Age,
    Height,
    Weight,
    Comment
}
