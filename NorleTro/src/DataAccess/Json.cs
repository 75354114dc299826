using Newtonsoft.Json;

namespace NorleTro.DataAccess
{
    /// <summary>
    /// JSON text of an object, as the data layer sends it.
    /// </summary>
    public static class Json
    {
        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
