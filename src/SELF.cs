/// <summary>
/// The account states the account screens compare with.
/// </summary>
public class SELF
{
    public enum bind_type
    {
        no = 0,
        yes = 1,
    }

    public enum login_result_type_en
    {
        failed = -1,
        timeout = -2,
        success = 1,
    }

    public enum login_type_en
    {
        account = 1,
    }
}
