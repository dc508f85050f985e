/// <summary>
/// The achievements (tasks) the client reports done to the server.
/// </summary>
public enum TaskType
{
    Tutorial,
}
