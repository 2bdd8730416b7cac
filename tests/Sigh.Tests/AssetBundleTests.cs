/*
 * Drives AssetBundleManager's static API against small zip bundles written to a fresh temporary
 * folder. Application.streamingAssetsPath points at that folder for one test, and Dispose restores
 * the path and deletes the folder. Synchronous calls are checked at once. Asynchronous loads,
 * queries and switches are advanced with Step and checked frame by frame through Held, which reads
 * the static cache. Names are passed in mixed case to show that lookups ignore case.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Sigh.AssetBundle;
using UnityEngine;
using Xunit;

namespace Sigh.Tests
{
    /// <summary>Bundles written into a temporary streamingAssetsPath: a zip archive with one entry "name.txt".</summary>
    public class AssetBundleTests : SceneTest, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the Guid gives each test its own folder.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "sigh-bundles-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor changes it, so Dispose can put the static path back.
        /// </summary>
        readonly string _streamingAssetsPath = Application.streamingAssetsPath;
        readonly AssetBundleManager _manager;

        public AssetBundleTests()
        {
            var folder = Directory.CreateDirectory(Path.Combine(_root, "StandaloneWindows")).FullName;
            foreach (var name in new[] { "a", "b", "c", "ui" })
                using (var archive = new ZipArchive(File.Create(Path.Combine(folder, name)), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry(name + ".txt").Open()))
                    writer.Write("text of " + name);
            // The file exists but is not an archive, so it passes the missing-file case and fails
            // only when read, which the last test checks in the logs.
            File.WriteAllText(Path.Combine(folder, "broken"), "not a bundle");
            Application.streamingAssetsPath = _root;
            _manager = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
        }

        void IDisposable.Dispose()
        {
            Application.streamingAssetsPath = _streamingAssetsPath;
            Directory.Delete(_root, true);
            // An explicit interface member cannot be called by its simple name, so this call goes
            // to another Dispose and does not recurse.
            Dispose();
        }

        /// <summary>
        /// Sorted, so the comparisons ignore dictionary order.
        /// </summary>
        static string[] Held() => AssetBundleManager.cashingAssetBundleDictionaly.Keys.OrderBy(k => k).ToArray();

        [Fact]
        public void LoadFindQueryAssetAndGetGiveTheAssetsText()
        {
            AssetBundleManager.Load("A");
            Assert.True(AssetBundleManager.isHold("a"));
            Assert.Equal("text of a", AssetBundleManager.Find<TextAsset>("a.txt").text);

            Assert.Equal("text of b", AssetBundleManager.QueryAsset<TextAsset>("B", "B.txt").text);
            Assert.True(AssetBundleManager.Get("b").Contains("b.txt"));
            Assert.Equal(new[] { "a", "b" }, Held());
        }

        [Fact]
        public void AsyncLoadsAndQueriesFinishOverFramesAndCallBack()
        {
            bool loaded = false, loadedDontDestroy = false;
            AssetBundleManager.LoadAsync(new[] { "A", "B" }, () => loaded = true);
            AssetBundleManager.LoadAsDontDestroyAsync(new[] { "UI" }, () => loadedDontDestroy = true);
            // A bundle queued by LoadAsync already counts as held while loading, but does not
            // exist until loaded.
            Assert.True(AssetBundleManager.isLoading("a") && AssetBundleManager.isHold("B"));
            Assert.False(AssetBundleManager.isExists("a") || loadedDontDestroy);

            // Each LoadAsync call brings in one bundle per frame: a and the separate ui call
            // finish on this frame, b on the next, and the callback runs only after the last.
            Step();
            Assert.True(AssetBundleManager.isExists("a") && AssetBundleManager.isExists("ui") && loadedDontDestroy);
            Assert.True(AssetBundleManager.isLoading("b"));
            Assert.False(loaded);

            Step();
            Assert.True(loaded);
            Assert.False(AssetBundleManager.isLoading("b"));
            Assert.Equal(new[] { "a", "b", "ui" }, Held());

            var query = AssetBundleManager.QueryAssetAsync<TextAsset>("C", "C.txt");
            // A query on a bundle not yet loaded is still pending after one frame and done after
            // two.
            Step();
            Assert.False(query.IsCompleted);
            Step();
            Assert.Equal("text of c", query.GetAwaiter().GetResult().text);

            // A type the asset is not gives null, as QueryAsset does.
            var typed = AssetBundleManager.QueryAssetAsync<Sprite>("a", "a.txt");
            Step(2);
            Assert.Null(typed.GetAwaiter().GetResult());
        }

        [Fact]
        public void UnloadUnloadAllAndSwitchesKeepExactlyTheNamedBundles()
        {
            AssetBundleManager.Load(new[] { "a", "b", "c" });
            AssetBundleManager.LoadAsDontDestroy("UI");
            Assert.True(AssetBundleManager.isExists("UI"));
            Assert.NotNull(AssetBundleManager.Get("UI"));

            var a = AssetBundleManager.Get("a");
            AssetBundleManager.Unload("A");
            // Assert.True with == rather than Assert.Null, because Unity's overloaded == is what
            // reports a destroyed object as null.
            Assert.True(a == null);
            Assert.Equal(new[] { "b", "c", "ui" }, Held());

            // Switch keeps exactly the named bundles plus the DontDestroy ones: b is unloaded and
            // a is loaded again.
            AssetBundleManager.Switch(new[] { "C", "A" });
            Assert.Equal(new[] { "a", "c", "ui" }, Held());

            bool switched = false;
            AssetBundleManager.SwitchAsync(new[] { "B" }, () => switched = true);
            // SwitchAsync unloads at once and loads over the following frames.
            Assert.Equal(new[] { "ui" }, Held());
            Step();
            Assert.True(switched);
            Assert.Equal(new[] { "b", "ui" }, Held());

            // A game's coroutine that yields the switch resumes once both bundles are in.
            string[] heldOnResume = null;
            IEnumerator Game() { yield return AssetBundleManager.SwitchAsync(new[] { "A", "C" }); heldOnResume = Held(); }
            _manager.StartCoroutine(Game());
            Step();
            Assert.Null(heldOnResume);
            Step();
            Assert.Equal(new[] { "a", "c", "ui" }, heldOnResume);

            AssetBundleManager.UnloadAll();
            Assert.Equal(new[] { "ui" }, Held());
        }

        [Fact]
        public void MissingAndInvalidFilesAreLoggedAndLoadNothing()
        {
            // The synchronous path logs a missing file as a plain log and an unreadable one as a
            // warning.
            AssetBundleManager.Load("missing");
            AssetBundleManager.Load("broken");
            Assert.Contains(Logged(LogType.Log), t => t.StartsWith("not find AssetFile") && t.EndsWith("missing>"));
            Assert.Contains(Logged(LogType.Warning), t => t.Contains("<broken>"));

            bool loaded = false;
            // The asynchronous path logs differently, with one plain log for the missing file and
            // two errors, yet it still calls back.
            AssetBundleManager.LoadAsync(new[] { "missing", "broken" }, () => loaded = true);
            Step(2);
            Assert.True(loaded);
            Assert.Single(Logged(LogType.Log), t => t.StartsWith("filePath<") && t.Contains("missing"));
            Assert.Equal(2, Logged(LogType.Error).Count());
            Assert.False(AssetBundleManager.isHold("missing") || AssetBundleManager.isHold("broken"));
            Assert.Empty(Held());

            // A file that cannot be read while another program holds it is no longer loading.
            using (File.Open(AssetBundleManager.NameToAssetBandlePath("a"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                AssetBundleManager.LoadAsync("A");
            // Checked after the lock is released: the failed start left no loading entry, so the
            // next LoadAsync loads a normally.
            Assert.False(AssetBundleManager.isLoading("a"));
            AssetBundleManager.LoadAsync("A");
            Step();
            Assert.Equal(new[] { "a" }, Held());
        }
    }
}
