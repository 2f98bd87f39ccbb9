using UJNet.Data;

/// <summary>
/// The signed-in player, from the game server's player info reply (cmd 102).
/// </summary>
public class PlayerInfo : IPlayerInfo
{
	private UJObject data;

	public PlayerInfo (UJObject data)
	{
		this.data = data;
	}

	public int CityLevel {
		get { return data.GetInt ("citylevel"); }
	}

	public string Name {
		get { return data.GetUtfString ("name"); }
	}

	public long CityId {
		get { return data.GetLong ("cityid"); }
	}

	public int ServerId {
		get { return data.GetInt ("serverid"); }
	}

	public string ServerName {
		get { return data.GetUtfString ("servername"); }
	}

	public string getExData (string name)
	{
		return data.GetUtfString (name);
	}
}
