/*
 * Identifies a form for download by its Id and RmsName. ToString returns only the Id, for the
 * concurrency strategy.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Distribution;

public struct FormKey
{
   public FormKey(string id, string rmsName)
   {
      RmsName = rmsName;
      Id = id;
   }

   public string RmsName { get; }
   public string Id { get; }

   /// <summary>
   /// Just the Id. Used for applying concurrency strategy.
   /// </summary>
   public override string ToString()
   {
      return Id;
   }
}
