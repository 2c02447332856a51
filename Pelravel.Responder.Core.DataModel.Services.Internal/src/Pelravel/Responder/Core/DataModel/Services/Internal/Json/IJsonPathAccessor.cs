/*
 * Reads and writes a JSON token at a path string within a root JObject.
 */
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Json;

public interface IJsonPathAccessor
{
    void Save(JObject root, string path, JToken value);
    JToken Load(JObject root, string path);
}
