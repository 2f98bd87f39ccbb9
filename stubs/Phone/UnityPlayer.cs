// Stand-in for the phone's Java side: com.unity3d.player.UnityPlayer, which holds the activity.
namespace Phone
{
    public static class UnityPlayer
    {
        public static Activity currentActivity { get { return Activity.Current; } }
    }
}
