using UnityEngine;
using UJNet.Data;

/// <summary>
/// Dranenex gate entry that adds no members to GateEntry.
/// </summary>
public class GateManager4Dranenex : GateEntry
{
	
}
