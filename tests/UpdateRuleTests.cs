// The rules the update rests on: version order, the bundle list and key=value parsing, and the
// downloader's failures: a path leaving its folder, a file it can't open.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PackUpdater;
using Xunit;

public class UpdateRuleTests
{
    [Fact]
    public void CompareVersionComparesNumberByNumberWithMissingPartsAsZero()
    {
        // Parts compare as numbers, so 10 beats 9, where a string comparison would put "1.0.10"
        // first.
        Assert.Equal(1, UpdateUtil.CompareVersion("1.0.10", "1.0.9"));
        // The first differing part decides, here 0 against 1, whatever the lengths.
        Assert.Equal(-1, UpdateUtil.CompareVersion("0.9.9", "1.0"));
        // The missing third part of "1.0" counts as 0, so the versions are equal.
        Assert.Equal(0, UpdateUtil.CompareVersion("1.0", "1.0.0"));
    }

    [Fact]
    public void ParseBundleVersionSkipsBadLinesAndKeepsTheOthers()
    {
        // Each line is name=md5-version-crc-enable; "not a line" has no "=" and
        // "d.assetbundle=md5d-1" has too few fields, so both are skipped and the other two keep
        // their input order.
        Dictionary<string, BundleVersion> list = UpdateUtil.ParseBundleVersion(
            "a.assetbundle=md5a-2-7-True\nnot a line\nd.assetbundle=md5d-1\ne.assetbundle=md5e-3-9-False\n");

        Assert.Equal(new[] { "a.assetbundle", "e.assetbundle" }, list.Keys);
        Assert.Equal("md5a", list["a.assetbundle"].md5);
        Assert.Equal(2, list["a.assetbundle"].version);
        Assert.Equal(7u, list["a.assetbundle"].crc);
        Assert.False(list["e.assetbundle"].enable);
    }

    [Fact]
    public void ReadDictionaryKeepsTheFirstValueSplitsAtTheFirstSeparatorAndTrims()
    {
        Dictionary<string, string> props = new Dictionary<string, string>();
        // The first line splits at its first "=", so "x=1" stays in the value, and both sides lose
        // their spaces and "\r"; the line without "=" is dropped, and the second url is ignored
        // because the first value is kept.
        UpdateUtil.ReadDictionary(" url = http://a.example/?x=1\r\nno separator\nurl=second\n", ref props, '=');

        Assert.Equal(new Dictionary<string, string> { { "url", "http://a.example/?x=1" } }, props);
    }

    [Fact]
    public void TheDownloaderFailsAFileNameLeavingItsFolderOrAFileItCantOpen()
    {
        GameRun run = new GameRun();
        // The test waits for startup to log its i18 config before driving a DbDownLoad of its own.
        Assert.True(run.Until(() => run.Logged("/Config/i18.txt")));
        string dir = GameRun.Temp() + "/ResTemp/";
        int flag = 0;
        string message = null;
        // The test blocks on this event for each answer, up to 10 seconds; an AutoResetEvent
        // rearms after every wait, so both downloads reuse it.
        AutoResetEvent answered = new AutoResetEvent(false);
        DbDownLoad downloader = new DbDownLoad();
        downloader.Init(1, dir);
        downloader.AddListener((id, progress, f, error) => { flag = f; message = error; answered.Set(); });

        // A name with "../" would leave the download folder, so it fails with Flagnum.No and
        // nothing is written above that folder.
        downloader.DownLoad(1, "http://update.example/res/android/", "../Resources_Font.assetbundle");

        Assert.True(answered.WaitOne(10000));
        Assert.Equal((int)DbDownLoad.Flagnum.No, flag);
        Assert.False(File.Exists(dir + "../Resources_Font.assetbundle"));

        downloader = new DbDownLoad();
        downloader.Init(1, dir);
        downloader.AddListener((id, progress, f, error) => { flag = f; message = error; answered.Set(); });
        // Holding the target open with FileShare.None keeps the downloader from opening it, and
        // the wait sits inside the using block so the lock lasts until the answer.
        using (new FileStream(dir + "Resources_Font.assetbundle", FileMode.Create, FileAccess.Write, FileShare.None))
        {
            downloader.DownLoad(2, "http://update.example/res/android/", "Resources_Font.assetbundle");
            Assert.True(answered.WaitOne(10000));
        }
        Assert.Equal((int)DbDownLoad.Flagnum.No, flag);
        Assert.StartsWith("文件<Resources_Font.assetbundle>", message);
    }
}
