using System.Collections.Generic;

namespace UnityUtilities.Json
{
    /// <summary>
    /// A JSON object read by JsonConverter: member name to value.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
    }
}
