/*
 * Tests AssetLoader's bundle loading and the LOD resource wrappers against zip files written to a
 * temporary folder. Each BundleTests case builds sky.zip with a texture entry and a text entry.
 * Load records "name:asset:bundle" for every callback, and Await runs frames until enough answers
 * arrive. A bundle's release shows as its printed Unload(True) line, and reference-count problems
 * show as logged errors. LODTests checks that disposing, disposing twice and finalizing a wrapper
 * release its asset or bundle once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Evrerel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BundleTests : Scene
{
    readonly List<string> answers = new List<string>();
    readonly string bundlePath;

    public BundleTests()
    {
        bundlePath = Path.Combine(TempDir(), "sky.zip");
        using (var zip = ZipFile.Open(bundlePath, ZipArchiveMode.Create))
        {
            // The entry sits at tex/moon.png, yet LoadsTheNamedAsset asks only for moon.
            using (var png = new BinaryWriter(zip.CreateEntry("tex/moon.png").Open()))
            {
                // LoadsTheNamedAsset expects the texture read from these bytes to be 4 wide and 2
                // high.
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 2 });
            }
            using (var text = new StreamWriter(zip.CreateEntry("names.txt").Open()))
            {
                text.Write("Vega");
            }
        }
    }

    /// <summary>
    /// Each answer is recorded before then runs, so a then that throws still counts toward Await.
    /// </summary>
    void Load<T>(string path, string name, Action<T, AssetBundle> then = null) where T : class
    {
        AssetLoader.LoadAssetFromBundle<T>(path, name, (asset, bundle) =>
        {
            answers.Add(name + ":" + (asset == null ? "null" : asset.ToString()) + ":" + (bundle == null ? "null" : bundle.name));
            if (then != null)
            {
                then(asset, bundle);
            }
        });
    }

    /// <summary>
    /// Waits until at least count answers have arrived or RunFrames reaches its cap.
    /// </summary>
    void Await(int count)
    {
        Program.RunFrames(() => answers.Count >= count);
    }

    [Fact]
    public void LoadsTheNamedAsset()
    {
        Texture2D texture = null;
        Load<Texture2D>(bundlePath, "moon", (asset, bundle) => texture = asset);
        Await(1);
        Assert.Equal(new[] { "moon:moon:sky.zip" }, answers);
        Assert.Equal(4, texture.width);
        Assert.Equal(2, texture.height);
    }

    [Fact]
    public void DisposingReleasesTheBundle()
    {
        LODTexture lod = null;
        Load<Texture>(bundlePath, "moon", (asset, bundle) => lod = new LODTexture(asset, 0, ResourceSourceType.BUNDLE, bundle));
        Await(1);
        // Asset is read before Dispose because afterwards the texture compares equal to null, the
        // way Object's == treats a destroyed object.
        var texture = lod.Asset;
        lod.Dispose();
        Frames(3);
        Assert.Contains("AssetBundle sky.zip: Unload(True)", Output);
        Assert.True(texture == null);
    }

    [Fact]
    public void AMissingFileAnswersOnceAndLoadsNothing()
    {
        Load<Texture2D>(bundlePath + ".none", "moon");
        // This is checked before any frame: a missing file answers at once, and the frames after
        // it add no second answer.
        Assert.Equal(new[] { "moon:null:null" }, answers);
        Frames(3);
        Assert.Single(answers);
    }

    [Fact]
    public void WaitingRequestsShareOneLoadAndEachHoldsAReference()
    {
        var bundles = new List<AssetBundle>();
        Load<TextAsset>(bundlePath, "names", (asset, bundle) => bundles.Add(bundle));
        Load<Texture2D>(bundlePath, "moon", (asset, bundle) => bundles.Add(bundle));
        Await(2);
        Assert.Equal(new[] { "names:names:sky.zip", "moon:moon:sky.zip" }, answers);
        // Both waiting requests get one bundle and each holds a reference, so the first
        // UnloadBundle leaves it loaded and the second unloads it.
        Assert.Same(bundles[0], bundles[1]);

        AssetLoader.UnloadBundle(bundles[0]);
        Frames(2);
        Assert.DoesNotContain("Unload", Output);
        AssetLoader.UnloadBundle(bundles[1]);
        Frames(2);
        Assert.Contains("AssetBundle sky.zip: Unload(True)", Output);
    }

    [Fact]
    public void AMissingOrMistypedAssetGivesItsReferenceBack()
    {
        AssetBundle held = null;
        Load<Texture2D>(bundlePath, "names");
        Load<Texture2D>(bundlePath, "comet");
        Load<Texture2D>(bundlePath, "moon", (asset, bundle) => held = bundle);
        Await(3);
        // The text entry asked for as Texture2D and the absent comet both answer null and give
        // back their references, so the one UnloadBundle by the moon holder is enough.
        Assert.Equal(new[] { "names:null:null", "comet:null:null", "moon:moon:sky.zip" }, answers);
        AssetLoader.UnloadBundle(held);
        Frames(2);
        Assert.Contains("AssetBundle sky.zip: Unload(True)", Output);
    }

    [Fact]
    public void AnUntrackedBundleIsUnloadedWithAnError()
    {
        // A bundle loaded through WWW directly was never counted by AssetLoader, so unloading it
        // logs the zero-count error yet still unloads.
        var www = new WWW(new Uri(bundlePath).AbsoluteUri);
        Program.RunFrames(() => !www.keepWaiting);
        AssetLoader.UnloadBundle(www.assetBundle);
        Frames(1);
        Assert.Contains("Error: IdentifiedObjectRefCounting.DecrementRefCount: ref count is already 0", Output);
        Assert.Contains("AssetBundle sky.zip: Unload(True)", Output);
    }

    [Fact]
    public void AThrowingCallbackIsLoggedAndTheNextStillRuns()
    {
        Load<Texture2D>(bundlePath, "moon", (asset, bundle) => { throw new InvalidOperationException("caller failed"); });
        Load<TextAsset>(bundlePath, "names");
        Await(2);
        Assert.Contains("AssetLoader.LoadAssetFromLoadedBundle: file://" + bundlePath + " Exception: caller failed", Output);
        // The throwing moon callback was recorded before it threw, so names is the second answer.
        Assert.Equal("names:names:sky.zip", answers[1]);
    }

    [Fact]
    public void AFailedLoadAnswersEveryWaitingCallerWithNull()
    {
        var broken = bundlePath + ".txt";
        File.WriteAllText(broken, "not a zip");
        Load<Texture2D>(broken, "moon");
        Load<TextAsset>(broken, "names");
        Await(2);
        Assert.Equal(new[] { "moon:null:null", "names:null:null" }, answers);
    }
}

public class LODTests : Scene
{
    static AssetBundle Bundle(string name)
    {
        // An empty zip opened through WWW gives an untracked bundle, like the one in
        // AnUntrackedBundleIsUnloadedWithAnError.
        var path = Path.Combine(TempDir(), name);
        using (ZipFile.Open(path, ZipArchiveMode.Create))
        {
        }
        var www = new WWW(new Uri(path).AbsoluteUri);
        Program.RunFrames(() => !www.keepWaiting);
        return www.assetBundle;
    }

    [Fact]
    public void ABuiltinAssetIsUnloadedOnce()
    {
        var mesh = new Mesh { name = "dome" };
        var lod = new LODMesh(mesh, 1, ResourceSourceType.BUILTIN);
        lod.Dispose();
        lod.Dispose();
        Frames(2);
        // Disposing twice releases the builtin mesh once and leaves Asset null.
        Assert.Equal(1, Output.Split("Resources.UnloadAsset: dome").Length - 1);
        Assert.Null(lod.Asset);
    }

    /// <summary>
    /// NoInlining keeps the wrapper's only reference inside this call, so the wrapper is
    /// unreachable when the test collects and its finalizer runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void Abandon(AssetBundle bundle)
    {
        new LODGameObject(new GameObject("model"), ResourceSourceType.BUNDLE, bundle);
    }

    [Fact]
    public void TheFinalizerStillReleasesTheBundle()
    {
        Abandon(Bundle("lost.zip"));
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Frames(3);
        // The finalizer releases the untracked bundle the same way, with the zero-count error and
        // the unload.
        Assert.Contains("Error: IdentifiedObjectRefCounting.DecrementRefCount", Output);
        Assert.Contains("AssetBundle lost.zip: Unload(True)", Output);
    }

    [Fact]
    public void ANamedTextureDropsItsManagerReference()
    {
        Resources.Register("Textures/sun", new Texture2D(8, 8));
        var texture = TextureManager.Instance.GetTexture("Textures/sun", 8);
        new LODTexture(texture, 0, ResourceSourceType.BUILTIN, "Textures/sun", 8).Dispose();
        Frames(2);
        Assert.Equal(2, Output.Split("Resources.UnloadAsset: sun").Length - 1);
    }

    class Child : IDisposable
    {
        public int disposed;

        public void Dispose()
        {
            disposed++;
        }
    }

    /// <summary>
    /// Exposes the protected Dispose(bool) so a test can take the path a finalizer takes, passing
    /// false.
    /// </summary>
    class Finalized : LODMaterial
    {
        public Finalized(Material material, IEnumerable<IDisposable> children) : base(material, null, children)
        {
        }

        public void Release(bool disposing)
        {
            Dispose(disposing);
        }
    }

    [Fact]
    public void AMaterialIsDestroyedAndItsChildrenDisposedOutsideTheFinalizer()
    {
        var child = new Child();
        var material = new Material();
        var lod = new Finalized(material, new[] { child });
        lod.Dispose();
        lod.Dispose();
        Frames(1);
        Assert.True(material == null);
        // A second Dispose does nothing more: the material is destroyed and the child disposed
        // only once.
        Assert.Equal(1, child.disposed);

        var orphan = new Child();
        new Finalized(new Material(), new[] { orphan }).Release(false);
        // With disposing false the children are left alone, as the dispose pattern requires on the
        // finalizer path.
        Assert.Equal(0, orphan.disposed);
    }
}
