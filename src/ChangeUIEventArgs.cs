/// <summary>
/// What a UI callback is handed: an id (e.g. the link key to retry) and, for a confirm box, its
/// texts.
/// </summary>
public class ChangeUIEventArgs
{
    public static readonly ChangeUIEventArgs Empty = new ChangeUIEventArgs(0);

    public int Id;

    public string Title;

    public string Message;

    public string Button1;

    public string Button2;

    public ChangeUIEventArgs(int id)
    {
        Id = id;
    }
}
