/// <summary>
/// Names the two transition kinds, no and t1.
/// </summary>
public enum TransitionType
{
    no,
    t1
}
