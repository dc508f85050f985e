using LitJson;

/// <summary>
/// JsonData.HasKey: whether an object has the key.
/// </summary>
public static class JsonDataExtension
{
    public static bool HasKey(this JsonData data, string key)
    {
        return data != null && data.IsObject && data.ContainsKey(key);
    }
}
