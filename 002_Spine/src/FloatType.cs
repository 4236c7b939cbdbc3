/// <summary>
/// Flotage.type values: FloatCamp is the camp information float.
/// </summary>
public enum FloatType
{
    FloatCamp = (int)SeaFloat.CampInformation
}
