/// <summary>
/// The arguments a notification was posted with.
/// </summary>
public class EventInfo
{
    private readonly object[] args;

    public EventInfo(object[] args)
    {
        this.args = args;
    }

    public int Count
    {
        get { return args.Length; }
    }

    public T Get<T>(int index)
    {
        return (T)args[index];
    }

    public object Get(int index)
    {
        return args[index];
    }
}
