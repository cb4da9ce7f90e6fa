/// <summary>
/// Calls the condition's Check every frame, so its events can fire each frame.
/// </summary>
public class ConditionUpdateListener : Element
{
    public ConditionBase condition;

    void Update()
    {
        condition.Check();
    }
}
