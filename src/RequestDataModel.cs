using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Body of a request as a JSON object, built field by field; getRequestData gives the JSON text
/// that BaseController.callURL and the other senders put in the request.
/// </summary>
public class RequestDataModel
{
    private JObject request_data = new JObject();

    /// <summary>
    /// Adds or replaces a field. Strings, numbers, lists and JObjects are written as their JSON
    /// form; null becomes JSON null.
    /// </summary>
    public void addField(string key, object value)
    {
        request_data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
    }

    public string getRequestData()
    {
        return request_data.ToString(Formatting.None);
    }
}
