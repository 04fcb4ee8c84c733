/// <summary>
/// Four task states: Wait, Proccess, Success and Fail.
/// </summary>
public enum TaskStatus
{
    Wait,
    Proccess,
    Success,
    Fail
}
