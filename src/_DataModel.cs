/// <summary>
/// Base class for local data models; toString returns an empty string unless a subclass overrides
/// it.
/// </summary>
public class _DataModel
{
    public virtual string toString()
    {
        return "";
    }
}
