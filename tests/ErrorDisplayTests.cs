// The on-screen log viewer (ErrorDisplay) of the "errors" scene: its toggles decide what the
// copy button puts on the clipboard.
using UnityEngine;
using Xunit;

public class ErrorDisplayTests
{
    static void Press(GameRun run, string caption)
    {
        Engine.Press(caption);
        Assert.True(run.Until(() => Engine.PendingPress == null));
    }

    static string Copy(GameRun run)
    {
        Press(run, "拷贝");
        return GUIUtility.systemCopyBuffer;
    }

    [Fact]
    public void TheCopyButtonCopiesTheLogsThatTheTogglesShow()
    {
        GameRun run = new GameRun();
        Assert.True(StartupScene.Add("errors"));
        Assert.True(run.Until(() => run.Launched));

        string all = Copy(run);
        Assert.Contains("LoadAssetBundle: config\n", all);
        Assert.Contains("db>>>>开始开始\n", all);

        Press(run, "信息");
        string errors = Copy(run);
        Assert.DoesNotContain("LoadAssetBundle", errors);
        Assert.Contains("db>>>>开始开始\n", errors);

        Press(run, "错误");
        Assert.Equal("", Copy(run));
    }
}
