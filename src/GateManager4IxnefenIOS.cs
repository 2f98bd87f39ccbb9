/*
 * Gate entry type for another channel, with only an empty constructor.
 */
using UnityEngine;

public class GateManager4IxnefenIOS : GateEntry {
		public GateManager4IxnefenIOS() {
		}
}
