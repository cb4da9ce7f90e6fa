/// <summary>
/// A single parameterless Reset method for implementers to provide.
/// </summary>
public interface IReset
{
    void Reset();
}
