// Stand-in for the ad network's Java class com.tstore.dev.sg.AdTstoreTnk: init is logged, no ad is
// fetched.
using UnityEngine;

namespace Phone
{
    public class AdTstoreTnk
    {
        public void init() { Debug.Log("[phone] AdTstoreTnk init"); }
    }
}
