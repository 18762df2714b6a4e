/// <summary>
/// Contract exposing a readable and writable float time value for server time.
/// </summary>
public interface IServerTimeClient
{
    float time { get; set; }
}
