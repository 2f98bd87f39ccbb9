// The gameplay helpers: the object pool, the position and rotation animation, the sound
// tables and the guide dialog.
using System.Linq;
using UnityEngine;
using Xunit;
using AnimType = TankAnimation.AnimationData.AnimType;

public class GameplayTests
{
    [Fact]
    public void TheCacheHandsOutInactiveCopiesGrowsPastItsSizeAndTakesThemBack()
    {
        new GameRun(startup: false);
        // A size of 2 makes the third request go past the first pool.
        ObjectCache cache = new ObjectCache { prefab = new GameObject("Shell"), cacheSize = 2 };
        cache.Initialize();

        CachedObject[] taken = { cache.GetNextObjectInCache(), cache.GetNextObjectInCache(), cache.GetNextObjectInCache() };

        // Names are the prefab's clone name plus an index, so "Shell(Clone)2" is a third copy made
        // beyond cacheSize.
        Assert.Equal(new[] { "Shell(Clone)0", "Shell(Clone)1", "Shell(Clone)2" }, taken.Select(c => c.obj.name));
        // Copies are handed out still inactive.
        Assert.All(taken, c => Assert.False(c.obj.activeSelf));
        cache.FreeCachedObject(taken[1]);
        // With entries 0 and 2 still out, the freed entry 1 is the next one handed back.
        Assert.Same(taken[1], cache.GetNextObjectInCache());
        cache.Clear();
        // Clear detaches every entry from the cache and leaves the objects and the prefab null.
        Assert.All(taken, c => Assert.Null(c.cahce));
        Assert.Null(taken[0].obj);
        Assert.Null(cache.prefab);
    }

    /// <summary>
    /// Each curve runs linearly from its key at 0 to its key at 1 over an AnimTime of 1, so at time
    /// 0.5 it gives the midpoint of from and to.
    /// </summary>
    static TankAnimation Anim(params (AnimType type, float from, float to)[] curves)
    {
        TankAnimation anim = new TankAnimation { AnimTime = 1 };
        foreach (var c in curves)
            anim.AnimData.Add(new TankAnimation.AnimationData { Type = c.type, Curve = new AnimationCurve(new Keyframe(0, c.from), new Keyframe(1, c.to)) });
        return anim;
    }

    [Fact]
    public void AnAnimationMovesAndTurnsAlongItsDirectionAndAOneShotEndReturnsToTheStart()
    {
        new GameRun(startup: false);
        Transform turret = new GameObject("Turret").transform;
        turret.position = new Vector3(5, 0, 0);
        // Back 2 along the direction, a quarter turn about up.
        PosRotAnimation recoil = new PosRotAnimation { m_Target = turret, m_AnimData = Anim((AnimType.PosZ, 0, -2), (AnimType.RotY, 0, 0.70710678f), (AnimType.RotW, 1, 0.70710678f)) };

        // With direction (1,5,0) the expected positions lie on x only: at time 0.5 PosZ is -1,
        // taking x from 5 to 4.
        recoil.Play(new Vector3(1, 5, 0));
        recoil.Update(0.5f);
        Assert.Equal(new Vector3(4, 0, 0), turret.position);
        recoil.Update(0.5f);
        // At time 1 PosZ is -2, so x is 3; the keys (0, 0.7071, 0, 0.7071) for Y and W are a
        // quarter turn about up, turning forward (0,0,1) to right.
        Assert.Equal(new Vector3(3, 0, 0), turret.position);
        Assert.Equal(Vector3.right, turret.forward);
        // A total of 1.1 passes AnimTime 1, which ends the one-shot animation and puts the turret
        // back at its starting position and facing.
        recoil.Update(0.1f);

        Assert.True(recoil.IsStop());
        Assert.Equal(new Vector3(5, 0, 0), turret.position);
        Assert.Equal(Vector3.forward, turret.forward);
    }

    [Fact]
    public void ALoopKeepsPlayingFromTheStartAZeroDirectionUsesWorldAxesAndStopRewinds()
    {
        new GameRun(startup: false);
        Transform tank = new GameObject("Tank").transform;
        // A loop with one PosZ curve from 0 to 2, played with a zero direction.
        PosRotAnimation bob = new PosRotAnimation { m_Target = tank, m_AnimData = Anim((AnimType.PosZ, 0, 2)), m_IsLoop = true };

        bob.Play(Vector3.zero);
        bob.Update(1.5f);
        Assert.False(bob.IsStop());
        // At 1.5 the expected position is the start, not PosZ at 0.5 (1), so passing the end of a
        // loop puts it back at the start.
        Assert.Equal(Vector3.zero, tank.position);
        bob.Update(0.25f);
        bob.Play(Vector3.right);
        bob.Update(0.25f);
        // (0,0,1) is PosZ at 0.5 (0.25 + 0.25 after the wrap) along world z, so the Play with
        // right while playing changed neither the elapsed time nor the axes.
        Assert.Equal(new Vector3(0, 0, 1), tank.position);
        bob.Stop();

        // Stop marks the animation stopped and rewinds the target to where it started.
        Assert.True(bob.IsStop());
        Assert.Equal(Vector3.zero, tank.position);
    }

    [Fact]
    public void TheSoundTablesPickTheirEventsClipAndAnEventPastTheTableLogsAndGivesNull()
    {
        GameRun run = new GameRun(startup: false);
        AudioClip[] talk = Enumerable.Range(0, 5).Select(i => new AudioClip()).ToArray();
        AudioClip fire = new AudioClip(), hit = new AudioClip();
        GameObject blast = new GameObject("Blast");
        // The human table has five clips for its first event and an empty array for its second.
        HumanTalkAudio human = new HumanTalkAudio { sounds = new[] { new RandomAudio { random = talk }, new RandomAudio { random = new AudioClip[0] } } };
        TankOperationAudio tank = new TankOperationAudio { sounds = new[] { fire, hit } };
        SkillAudio skill = new SkillAudio { sounds = new[] { null, blast } };

        // Twenty draws must each fall among the five talk clips; the event whose clip array is
        // empty gives null.
        Assert.All(Enumerable.Range(0, 20), i => Assert.Contains(human.GetAudio(HumanTalkAudio.EventAudio.OnAttack), talk));
        Assert.Null(human.GetAudio(HumanTalkAudio.EventAudio.OnContact));
        // OnHit picks the second clip, and OnExplode the second entry of a skill table whose first
        // entry is null.
        Assert.Same(hit, tank.GetAudio(TankOperationAudio.EventAudio.OnHit));
        Assert.Same(blast, skill.GetAudio(SkillAudio.EventAudio.OnExplode));

        // Each event past the end of its table gives null.
        Assert.Null(human.GetAudio(HumanTalkAudio.EventAudio.OnSelect));
        Assert.Null(tank.GetAudio(TankOperationAudio.EventAudio.OnDie));
        Assert.Null(skill.GetAudio(SkillAudio.EventAudio.OnFlick));
        // The logged error names the class and the event, in the form "Error: <class>.GetAudio()
        // EventAudio is error!<event>".
        Assert.True(run.Logged("Error: HumanTalkAudio.GetAudio() EventAudio is error!OnSelect"));
        Assert.True(run.Logged("Error: TankOperationAudio.GetAudio() EventAudio is error!OnDie"));
        Assert.True(run.Logged("Error: SkillAudio.GetAudio() EventAudio is error!OnFlick"));
    }

    [Fact]
    public void TheGuideDialogShowsItsTitleTextAndTheSpriteWhenItHasOne()
    {
        new GameRun(startup: false);
        // The box starts inactive, the content label sits on the box itself, and there is no
        // sprite yet.
        GameObject box = new GameObject("GuideBox");
        box.SetActive(false);
        GuideDialog guide = new GuideDialog { box = box, content = box.AddComponent<UILabel>(), title = new GameObject("GuideTitle").AddComponent<UILabel>() };

        // Without a sprite, Show still activates the box and sets title and text; the sprite name
        // has nowhere to go.
        guide.Show("Guide", "Drag to aim", "icon_aim");
        Assert.True(guide.active);
        Assert.Equal("Drag to aim", guide.Content);
        Assert.Equal("Guide", guide.title.text);

        // Once a sprite is set, Show puts its third argument into spriteName.
        guide.sprite = box.AddComponent<UISprite>();
        guide.Show("Guide", "Tap to fire", "icon_fire");
        Assert.Equal("Tap to fire", guide.Content);
        Assert.Equal("icon_fire", guide.sprite.spriteName);
    }
}
