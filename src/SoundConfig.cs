/*
 * Maps audio events to assets: each class indexes its sounds array by the enum value, logging an
 * error and returning null when the value is negative or past the array's end, and HumanTalkAudio
 * also picks a random clip from the event's set.
 */
using UnityEngine;

[System.Serializable]
public class RandomAudio
{
    public AudioClip[] random;
}

[System.Serializable]
public class HumanTalkAudio
{
    public enum EventAudio{ 
	    OnAttack,
	    OnContact,
	    OnDestroy,
	    OnSelect,
	    OnStart
    }

    public RandomAudio[] sounds;
    private int RandomMax = 6;
    
    /// <summary>
    /// 返回音效，根据事件的enum类型找到对应的音效数组
    /// 然后再在这组音效种随机选择一个
    /// </summary>
    public AudioClip GetAudio (EventAudio ev)
    {
        if (ev < 0 || (int)ev >= sounds.Length)
        {
            Debug.LogError("HumanTalkAudio.GetAudio() EventAudio is error!" + ev);
            return null;
        }
        // Integer Range excludes the upper bound, so with RandomMax 6 the index is 0 to 4; a set
        // holding 3 clips returns null whenever 3 or 4 comes up.
        int randomIndex = UnityEngine.Random.Range(0, RandomMax - 1);
        if (sounds[(int)ev] == null)
        {
            return null;
        }

        if (randomIndex >= sounds[(int)ev].random.Length)
        {
            return null;
        }
        return sounds[(int)ev].random[randomIndex];

    }

    
}

[System.Serializable]
public class TankOperationAudio
{
    public enum EventAudio { 
	    OnFire,
	    OnHit,
	    OnStart,
	    OnMove,
	    OnDie,
        OnFlick
    }

    public AudioClip[] sounds;

    public AudioClip GetAudio (EventAudio ev)
    {
        // The order of clips in sounds must match the enum order, so OnMove reads sounds[3].
        if (ev < 0 || (int)ev >= sounds.Length)
        {
            Debug.LogError("TankOperationAudio.GetAudio() EventAudio is error!" + ev);
            return null;
        }
        return sounds[(int)ev];
    }
}

[System.Serializable]
public class SkillAudio
{
    public enum EventAudio
    {
        OnFire,
        OnExplode,
        OnFlick
    }

    public GameObject[] sounds;

    public GameObject GetAudio(EventAudio ev)
    {
        if (ev < 0 || (int)ev >= sounds.Length)
        {
            Debug.LogError("SkillAudio.GetAudio() EventAudio is error!" + ev);
            return null;
        }
        return sounds[(int)ev];
    }
}

public class SoundConfig : MonoBehaviour {

}
