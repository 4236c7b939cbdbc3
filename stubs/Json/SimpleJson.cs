// Stand-in for SimpleJson (SimpleJson.SimpleJson): DeserializeObject<T> hands on to LitJson's
// JsonMapper (NuGet LitJson 0.19.0), which fills public fields, arrays and nested classes.
namespace SimpleJson
{
    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }
    }
}
