/// <summary>
/// Ordered for comparisons: a missing key (0) is Missed, Unlocked is Available, and Passed and
/// above count as finished.
/// </summary>
public enum State
{
    Missed = 0,
    Locked,
    Available,
    Unlocked = Available,
    Passed,
    Completed
}
