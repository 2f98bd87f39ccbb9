/*
 * Exposes read-only player data, with getExData taking a name for further string values.
 */
using UnityEngine;

public interface IPlayerInfo
{

	int CityLevel {
		get;
	}
	
	string Name {
		get;
	}
	
	long CityId
	{
		get;
	}

	int ServerId {
		get;
	}
	
	string ServerName {
		get;
	}

	string getExData (string name);
}
