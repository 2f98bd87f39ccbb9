// Stand-in for the publisher's account sign-in SDK's user (QUASANIAUser), saved as JSON.
using System.IO;
using LitJson;

public class QUASANIAUser
{
    public string id;
    public string bindId;
    public string uuid;
    public bool isbind;
    public bool selfAcc;

    public static void SaveQUASANIAUser(string path, QUASANIAUser user) { File.WriteAllText(path, JsonMapper.ToJson(user)); }

    public override string ToString() { return JsonMapper.ToJson(this); }
}
