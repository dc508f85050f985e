using LitJson;

/// <summary>
/// One frame received from the game server: its event code and JSON body.
/// </summary>
public class SessionData
{
    public SessionData(SToCEventCode eventCode, string body)
    {
        EventCode = eventCode;
        Body = body;
    }

    /// <summary>The frame's event code.</summary>
    public SToCEventCode EventCode { get; private set; }

    /// <summary>The frame's JSON body.</summary>
    public string Body { get; private set; }

    /// <summary>The body mapped onto T (default when the body is empty or null).</summary>
    public T getData<T>()
    {
        if (string.IsNullOrEmpty(Body) || Body.Trim() == "null")
        {
            return default(T);
        }
        return JsonMapper.ToObject<T>(Body);
    }
}
