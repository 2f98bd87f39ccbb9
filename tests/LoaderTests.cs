// The UI's material loader and the packer's and launcher's lists.
using System;
using System.IO;
using Xunit;

public class LoaderTests
{
    [Fact]
    public void TheDefaultLoaderLoadsAMaterialFromTheUIsResourcesFolder()
    {
        GameRun run = new GameRun(startup: false);
        // The default loader looks in Resources/UI/AtlasNGUI under DataPath, and an empty file is
        // enough there.
        string atlas = Path.Combine(run.DataPath, "Resources", "UI", "AtlasNGUI");
        Directory.CreateDirectory(atlas);
        File.WriteAllText(Path.Combine(atlas, "Common.mat"), "");

        IUIMaterialLoader loader = UIMaterialLoaderDefine.GetMaterialLoader();

        Assert.IsType<UIDefaultMaterialLoader>(loader);
        // The loaded material is named without its extension, and a missing file gives null.
        Assert.Equal("Common", loader.Load("Common", null, null, null).name);
        Assert.Null(loader.Load("Missing", null, null, null));
    }

    [Fact]
    public void ASetLoaderServesOnlyInPlayAndNoneFallsBackToTheDefault()
    {
        GameRun run = new GameRun(startup: false);
        IUIMaterialLoader first = UIMaterialLoaderDefine.GetMaterialLoader(), mine = new UIDefaultMaterialLoader();

        // Setting null leaves the default loader in place.
        UIMaterialLoaderDefine.SetMaterialLoader(null);
        Assert.Same(first, UIMaterialLoaderDefine.GetMaterialLoader());
        UIMaterialLoaderDefine.SetMaterialLoader(mine);
        Assert.Same(mine, UIMaterialLoaderDefine.GetMaterialLoader());
        run.Quit();
        // After Quit the getter returns the default again, so a set loader serves only while
        // playing.
        Assert.Same(first, UIMaterialLoaderDefine.GetMaterialLoader());
    }

    [Fact]
    public void AnAsyncResourceLoadWaitsForItsBundleToLoad()
    {
        GameRun run = new GameRun();
        Assert.True(run.Until(() => run.Launched));
        // The bundle's file is a pipe: its read ends once the test writes it.
        string bundle = run.PersistentPath + "/Res/Resources_Event.assetbundle";
        File.Delete(bundle);
        System.Diagnostics.Process.Start("mkfifo", bundle).WaitForExit();
        string error = "none";
        UnityEngine.Object asset = null;

        ResourceManager.Instance.Load("Resources_Event", "EventBoard", (name, resource, obj, p1, p2, err) => { asset = obj; error = err; });
        try
        {
            // Three frames pass without the callback running.
            for (int i = 0; i < 3; i++) UnityEngine.Engine.Frame();
            Assert.Equal("none", error);
        }
        finally
        {
            // The write sits in finally so the blocked read is always released.
            File.WriteAllText(bundle, "EventBoard\n");
        }

        Assert.True(run.Until(() => error != "none"));
        // A successful load reports a null error.
        Assert.Null(error);
        Assert.Equal("EventBoard", asset.name);
    }

    [Fact]
    public void AssetPathsStartAtTheAssetsFolder()
    {
        // The path is cut at its Assets folder, and a path with no Assets folder throws.
        Assert.Equal("Assets/UI/Atlas.mat", UIDefaultMaterialLoader.DataPathToAssetPath("/home/dev/game/Assets/UI/Atlas.mat"));
        Assert.Equal("Assets/Resources/Icons/a", UIDefaultMaterialLoader.ResourcePathToAssetPath("Icons/a"));
        // A leading "Resources/" is not doubled.
        Assert.Equal("Assets/Resources/Icons/a", UIDefaultMaterialLoader.ResourcePathToAssetPath("Resources/Icons/a"));
        Assert.Throws<ArgumentOutOfRangeException>(() => UIDefaultMaterialLoader.DataPathToAssetPath("/home/dev/game/UI/Atlas.mat"));
    }

    [Fact]
    public void ThePackerConfigListsItsFilesUnderAssets()
    {
        string list = Path.Combine(GameRun.Temp(), "pack.txt");
        File.WriteAllText(list, "Prefabs/Tank.prefab\nUI/Atlas.mat\n");

        AssetsPackerConfig config = new AssetsPackerConfig(list);

        // Each line gets "Assets/" in front, and the trailing newline adds no entry.
        Assert.Equal(new[] { "Assets/Prefabs/Tank.prefab", "Assets/UI/Atlas.mat" }, config.ToArray());
        Assert.Equal(2, config.FileCount);
    }

    [Fact]
    public void TheLoadAndLaunchListsReadTheirNodesAndAMissingFileGivesNull()
    {
        string config = Path.Combine(Program.Root(), "StreamingAssets", "Config");

        AssetsLoader load = AssetsLoader.LoadAssetsXML(Path.Combine(config, "load.xml"));
        LaunchXmlLoader launch = LaunchXmlLoader.LoadLaunchXML(Path.Combine(config, "launch.xml"));

        // These are the repository's packaged lists, where Resources_UI depends on config and the
        // font bundle.
        Assert.Equal(new[] { "config", "Resources_Font", "Resources_UI" }, load.AllNode.ConvertAll(n => n.PackName));
        Assert.Equal("config,Resources_Font", load.AllNode[2].Depends);
        Assert.Equal("Resources_UI/Game", launch.AllNode[0].PackName + "/" + launch.AllNode[0].PrefabName);
        // A missing file gives null rather than throwing.
        Assert.Null(AssetsLoader.LoadAssetsXML(Path.Combine(config, "none.xml")));
        Assert.Null(LaunchXmlLoader.LoadLaunchXML(Path.Combine(config, "none.xml")));
    }
}
