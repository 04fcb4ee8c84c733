/// <summary>
/// Three run states: Idle, Work and Pause.
/// </summary>
public enum TaskManagerStatus
{
    Idle,
    Work,
    Pause
}
