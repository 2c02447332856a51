/*
 * Mutable holder for one distribution index string; ToString returns that string so it prints as
 * the raw value.
 */
namespace Pelravel.Responder.Core.Distribution.Internal.Services.Indexes
{
    public class DistributionIndex
    {
        public DistributionIndex() { }
        public DistributionIndex(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
