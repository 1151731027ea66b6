/*
 * Converts objects to and from UTF-8 JSON text with DataContractJsonSerializer, building a new
 * serializer from the object's runtime type on every call.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

/// <summary>
/// JSON序列化和反序列化助手类
/// </summary>
public class JsonHelper
{
    /// <summary>
    /// JSON序列化
    /// </summary>
    public static string GetJson<T>(T obj)
    {
        // Uses the runtime type rather than T, so a derived object is written with its own
        // members.
        DataContractJsonSerializer json = new DataContractJsonSerializer(obj.GetType());
        using (MemoryStream stream = new MemoryStream())
        {
            json.WriteObject(stream, obj);
            string szJson = Encoding.UTF8.GetString(stream.ToArray());
            return szJson;
        }
    }

    /// <summary>
    /// JSON反序列化
    /// </summary>
    public static T ParseFromJson<T>(string szJson)
    {
        // This instance is only used for its type and is then discarded, so T needs a public
        // parameterless constructor.
        T obj = System.Activator.CreateInstance<T>();
        using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(szJson)))
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            return (T)serializer.ReadObject(ms);
        }
    }

}
