/// <summary>
/// A listener of one kind of frame from the game server.
/// </summary>
public delegate void DelegateSessionData(SessionData data);
