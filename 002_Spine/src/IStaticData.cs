/// <summary>
/// A static data record supplies its own key string through GetKey.
/// </summary>
public interface IStaticData
{
    string GetKey();
}
