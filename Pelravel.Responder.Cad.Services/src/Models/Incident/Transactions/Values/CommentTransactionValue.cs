namespace Pelravel.Responder.Cad.Services.Models.Incident.Transactions.Values;


/// <summary>
///   Holds all the values associated with an Incident Comment.
/// </summary>
/// <remarks>
///   The Comments are read-only in these contexts and should not be updated in the object.
/// </remarks>
public struct CommentTransactionValue
{
  public CommentTransactionValue(string comment, bool isHighPriority)
  {
    Comment        = comment;
    IsHighPriority = isHighPriority;
  }


  /// <summary>
  ///   Holds the comment that needs to be inserted.
  /// </summary>
  public string Comment { get; }


  /// <summary>
  ///   Holds the IsHighPriority flag if it needs to be inserted.
  /// </summary>
  public bool IsHighPriority { get; }
}
