// Stand-in for the Unity engine's asset bundles (not Unity's format): a bundle file is a zip archive
// with one entry per asset, the entry's name being the asset's name; assets load as TextAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Finishes on a later frame, in the stand-in host's frame step.</summary>
    public class AsyncOperation : YieldInstruction
    {
        Action _continuations;

        public bool isDone { get; private set; }

        internal AsyncOperation() { Host.Begin(this); }

        internal virtual void Finish()
        {
            isDone = true;
            var continuations = _continuations;
            _continuations = null;
            continuations?.Invoke();
        }

        internal void OnFinished(Action continuation)
        {
            if (isDone) continuation();
            else _continuations += continuation;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly byte[] _binary;
        internal AssetBundleCreateRequest(byte[] binary) { _binary = binary; }

        public AssetBundle assetBundle { get; private set; }

        internal override void Finish()
        {
            assetBundle = AssetBundle.LoadFromMemory(_binary);
            base.Finish();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Func<Object> _load;
        internal AssetBundleRequest(Func<Object> load) { _load = load; }

        public Object asset { get; private set; }

        internal override void Finish()
        {
            asset = _load();
            base.Finish();
        }

        /// <summary>Awaiting the request gives its asset once it is done.</summary>
        public Awaiter GetAwaiter() => new Awaiter(this);

        public struct Awaiter : INotifyCompletion
        {
            readonly AssetBundleRequest _request;
            internal Awaiter(AssetBundleRequest request) { _request = request; }
            public bool IsCompleted => _request.isDone;
            public Object GetResult() => _request.asset;
            public void OnCompleted(Action continuation) => _request.OnFinished(continuation);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> _assets = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The bundle in the bytes, or null with an error logged when they are not one.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var archive = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var entry in archive.Entries)
                        using (var stream = new MemoryStream())
                        {
                            entry.Open().CopyTo(stream);
                            bundle._assets[entry.FullName] = stream.ToArray();
                        }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(binary);

        public bool Contains(string name) => _assets.ContainsKey(name);

        public string[] GetAllAssetNames() => _assets.Keys.ToArray();

        /// <summary>The asset as a TextAsset where T can take it, else null.</summary>
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;

        Object LoadAsset(string name) => _assets.TryGetValue(name, out var bytes) ? new TextAsset(name, bytes) : null;

        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(() => LoadAsset(name));

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(() => LoadAsset<T>(name));

        /// <summary>After unloading, the bundle counts as destroyed.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _assets.Clear();
            _destroyed = true;
        }
    }
}
