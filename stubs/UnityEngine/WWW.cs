// Stand-in for the Unity engine's WWW download and AssetBundle. WWW reads file:// URLs on a
// background task. A bundle here is a zip file: each entry is an asset named by its file name
// without extension; a .png entry is a Texture2D of the size in its header, any other a TextAsset.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; protected set; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<byte[]> download;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            var uri = new Uri(url);
            download = uri.IsFile ? Task.Run(() => File.ReadAllBytes(uri.LocalPath))
                : Task.FromException<byte[]>(new NotSupportedException("only file:// URLs are read here"));
        }

        public string url { get; private set; }

        public override bool keepWaiting
        {
            get { return !download.IsCompleted; }
        }

        public string error
        {
            get { return download.IsFaulted ? download.Exception.InnerException.Message : null; }
        }

        /// <summary>
        /// Null, with an error logged, when the download failed or is not a bundle.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null)
                {
                    try
                    {
                        bundle = new AssetBundle(Path.GetFileName(url), download.Result);
                    }
                    catch (InvalidDataException e)
                    {
                        Debug.LogError("WWW: " + url + " is not an asset bundle: " + e.Message);
                    }
                }
                return bundle;
            }
        }

        /// <summary>
        /// Stands in for freeing the download's native buffers: none are held here, and a bundle
        /// already taken from the download stays loaded.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
        }

        public Object asset { get; private set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, string> extensions = new Dictionary<string, string>();
        readonly List<Object> loaded = new List<Object>();

        internal AssetBundle(string name, byte[] data)
        {
            this.name = name;
            using (var zip = new ZipArchive(new MemoryStream(data)))
            {
                foreach (var entry in zip.Entries)
                {
                    var asset = Path.GetFileNameWithoutExtension(entry.FullName);
                    var bytes = new MemoryStream();
                    using (var stream = entry.Open())
                    {
                        stream.CopyTo(bytes);
                    }
                    entries[asset] = bytes.ToArray();
                    extensions[asset] = Path.GetExtension(entry.FullName).ToLowerInvariant();
                }
            }
        }

        public bool Contains(string name)
        {
            return entries.ContainsKey(name);
        }

        /// <summary>
        /// The request holds null for a name the bundle does not contain.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            byte[] bytes;
            if (!entries.TryGetValue(name, out bytes))
            {
                return new AssetBundleRequest(null);
            }
            Object asset;
            if (extensions[name] == ".png" && bytes.Length >= 24)
            {
                asset = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
            }
            else
            {
                asset = new TextAsset(Encoding.UTF8.GetString(bytes));
            }
            asset.name = name;
            loaded.Add(asset);
            return new AssetBundleRequest(asset);
        }

        /// <summary>
        /// The bundle is gone afterwards; with true, so are the assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            Console.WriteLine("AssetBundle " + name + ": Unload(" + unloadAllLoadedObjects + ")");
            if (unloadAllLoadedObjects)
            {
                loaded.ForEach(Destroy);
            }
            Destroy(this);
        }
    }
}
