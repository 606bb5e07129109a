namespace Evrerel
{
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using UnityEngine;

  public static class AssetLoader
  {
    /// <summary>
    /// On any failure both asset and bundle are null. On success the bundle must later be passed to
    /// UnloadBundle.
    /// </summary>
    public delegate void CompleteBundleDelegate<T>(T asset, AssetBundle bundle);
    private static IdentifiedObjectRefCounting refCounting = new IdentifiedObjectRefCounting();
    private static LoadBundleCompletionMap completionMap = new LoadBundleCompletionMap();

    /// <summary>
    /// When false, messages are appended to unity_log.txt in the parent folder of
    /// Application.dataPath.
    /// </summary>
    private static bool unityLog = true;

    public static void LoadAssetFromBundle<T>(string path, string name, CompleteBundleDelegate<T> complete) where T : class
    {
      bool? doesFileExist = Utils.IsFileExists(
        path,
        () =>
        {
          // We got an exception so the file probably doesn't exist, but we want to guarantee there's always a
          // completion callback made so that systems get into a consistent state and don't result in deadlock.
          complete((T)null, null);
        });

      // Only an explicit false stops the load; a null result still proceeds.
      if (doesFileExist != null && !doesFileExist.Value)
      {
        return;
      }

      path = Utils.AddAssetBundlePrefix(path);

      Dispatcher.Add(LoadAssetFromBundlePath(path, name, complete));
    }

    /// <summary> Clean-up method for caching. Calling on a bundle that was not loaded from caching is ok, but is a waste
    /// of CPU processing. It'll just have no affect besides that waste. </summary>
    public static void UnloadBundle(AssetBundle bundle)
    {
      if (bundle == null)
      {
        return;
      }

      Dispatcher.Add(
        () =>
        {
          // DecrementRefCount also returns 0 for a bundle it does not track, so such a bundle is
          // unloaded here too.
          int refCount = refCounting.DecrementRefCount(bundle);
          if (refCount == 0)
          {
            // Unload(true) also destroys assets already loaded from the bundle, so this must
            // happen only after the last holder releases it.
            bundle.Unload(true);
          }
        });
    }

    private static IEnumerator LoadAssetFromBundlePath<T>(string path, string name, CompleteBundleDelegate<T> complete) where T : class
    {
      // Captured before AddCompletion so that only the first request for a path starts a load;
      // later requests just queue their completion and are served by that loader.
      bool hasCompletions = completionMap.HasCompletions(path);
      completionMap.AddCompletion(
        path,
        (bundleArg) =>
        {
          return LoadAssetFromLoadedBundle(bundleArg, path, name, complete);
        });

      AssetBundle bundle = refCounting.GetCachedObj(path);
      bool bundleLoadAttempt = false;
      if (bundle == null && !hasCompletions)
      {
        bundleLoadAttempt = true;
        WWW www = new WWW(path);
        yield return www;

        if (www.error == null)
        {
          // Check bundle cache again because it may have been loaded by now.
          bundle = refCounting.GetCachedObj(path);
          if (bundle == null)
          {
            bundle = www.assetBundle;
          }
        }
        else
        {
          LogError("AssetLoader.LoadAssetFromBundlePath: " + path + " ERROR: " + www.error);
        }
        www.Dispose();
      }

      // A request that neither found a cached bundle nor loaded one returns without doing
      // anything, because its queued completion is run by the coroutine already loading this path.
      // A failed load still drains the queue with a null bundle so every waiting caller gets an
      // answer.
      if (bundle != null || bundleLoadAttempt)
      {
        ICollection<System.Func<AssetBundle, IEnumerable>> completions = completionMap.GetAndClearCompletions(path);
        foreach (System.Func<AssetBundle, IEnumerable> completion in completions)
        {
          // Increment the ref count.
          if (bundle != null)
          {
            // Each completion takes its own reference. Each caller therefore owns one count, which
            // its UnloadBundle call or a failed asset lookup gives back.
            refCounting.IncrementRefCount(path, bundle);
          }

          // Execute the completion coroutine.
          foreach (object coroutine in completion(bundle))
          {
            yield return coroutine;
          }
        }
      }
    }

    private static IEnumerable LoadAssetFromLoadedBundle<T>(AssetBundle bundle, string path, string name, CompleteBundleDelegate<T> complete) where T : class
    {
      // Exceptions from the caller's callback are caught here because this enumerable runs inside
      // the loader's foreach. A throw would end that coroutine and skip the remaining queued
      // completions.
      System.Action<T, AssetBundle> completion =
        (tArg, bundleArg) =>
          {
            try
            {
              complete(tArg, bundleArg);
            }
            catch (System.Exception e)
            {
              LogError("AssetLoader.LoadAssetFromLoadedBundle: " + path + " Exception: " + e.Message + "\nStackTrace: " + e.StackTrace);
            }
          };

      if (bundle != null)
      {
        bool containsName = bundle.Contains(name);
        AssetBundleRequest assetLoadTask = bundle.LoadAssetAsync(name);
        yield return assetLoadTask;

        // A missing asset and an asset of the wrong type both end up as null and are treated the
        // same way.
        T obj = assetLoadTask.asset as T;
        if (obj == null)
        {
          // Releases the reference taken for this caller, since the caller receives no bundle to
          // release.
          UnloadBundle(bundle);
          completion((T)null, null);
        }
        else
        {
          completion(obj, bundle);
        }
      }
      else
      {
        completion((T)null, null);
      }
    }

    private static void Log(string message)
    {
      if (unityLog)
      {
        Debug.Log(message);
      }
      else
      {
        string file = Path.Combine(Path.Combine(Application.dataPath, ".."), "unity_log.txt");
        File.AppendAllText(file, message + "\n");
      }
    }

    private static void LogError(string message)
    {
      if (unityLog)
      {
        Debug.LogError(message);
      }
      else
      {
        string file = Path.Combine(Path.Combine(Application.dataPath, ".."), "unity_log.txt");
        File.AppendAllText(file, message + "\n");
      }
    }

    /// <summary> This class allows us to support caching for ID'ed objects that need to be ref counted. An example use
    /// case would be cached common bundles so we can be sure that we don't unload a common bundle from one context while
    /// it's still being used by another. When using, you must protect this class from threaded access (assume it's not
    /// thread safe). </summary>
    private class IdentifiedObjectRefCounting
    {
      private readonly Dictionary<string, ObjRefCount> idToObjRefCount = new Dictionary<string, ObjRefCount>();
      private readonly Dictionary<AssetBundle, string> objToId = new Dictionary<AssetBundle, string>();

      public IdentifiedObjectRefCounting()
      {
      }

      public AssetBundle GetCachedObj(string id)
      {
        ObjRefCount objRefCount;
        this.idToObjRefCount.TryGetValue(id, out objRefCount);
        // A missing id yields the default struct, whose Obj is null.
        return objRefCount.Obj;
      }

      public int IncrementRefCount(string id, AssetBundle obj = null)
      {
        ObjRefCount objRefCount;
        this.idToObjRefCount.TryGetValue(id, out objRefCount);

        // Only the first increment stores the object. Later increments keep it and ignore the obj
        // argument.
        if (objRefCount.Obj == null)
        {
          objRefCount.Obj = obj;
          // Reverse map, so a bundle alone is enough to find its path when it is released.
          this.objToId[obj] = id;
        }

        // ObjRefCount is a struct, so the modified copy must be written back to the dictionary.
        objRefCount.RefCount += 1;
        this.idToObjRefCount[id] = objRefCount;

        return objRefCount.RefCount;
      }

      /// <summary> Attempts to decrement the ref count.  Pass the AssetBundle to uniquely identify this object,
      /// and if found it will lower the ref count.  The result is the new ref count. </summary>
      /// <returns>ref count after decrement, or 0 if the object is not being ref counted.</returns>
      public int DecrementRefCount(AssetBundle obj)
      {
        string id;
        if (!this.objToId.TryGetValue(obj, out id))
        {
          LogError("IdentifiedObjectRefCounting.DecrementRefCount: ref count is already 0 for " + obj);
          return 0;
        }

        ObjRefCount objRefCount;
        this.idToObjRefCount.TryGetValue(id, out objRefCount);

        objRefCount.RefCount -= 1;
        // At zero both maps drop the entry, so the next request for this path loads the bundle
        // again.
        if (objRefCount.RefCount == 0)
        {
          this.idToObjRefCount.Remove(id);
          this.objToId.Remove(obj);
        }
        else if (objRefCount.RefCount > 0)
        {
          this.idToObjRefCount[id] = objRefCount;
        }

        return objRefCount.RefCount;
      }

      private struct ObjRefCount
      {
        public AssetBundle Obj { get; set; }

        public int RefCount { get; set; }
      }
    }

    /// <summary> This class will help to support groups of LoadBundle calls so that WWW bundle loading will only occur
    /// once and then all pending completions will be called at the conclusion of the load.  This class makes the
    /// following guarantees:
    /// 1) The WWW load will only occur once at any time per path.
    /// 2) All completion associated with a load will be generated in the same order in which they were added.
    /// 3) HasCompletions(path) will indicate if a path is still pending WWW loading, regardless of the number of
    ///    completions or the number of calls to LoadBundle.
    /// The actual work of loading the bundle and loading the asset is handled by the caller.  This class only
    /// manages the group calls to bundle loading so that the work only occurs once per path and that all callers
    /// to LoadAssetFromBundle are serviced with an appropriate completion callback. </summary>
    private class LoadBundleCompletionMap
    {
      private Dictionary<string, List<System.Func<AssetBundle, IEnumerable>>> pathToCompletionList = new Dictionary<string, List<System.Func<AssetBundle, IEnumerable>>>();

      public LoadBundleCompletionMap()
      {
      }

      public bool HasCompletions(string path)
      {
        if (path == null)
        {
          return false;
        }

        List<System.Func<AssetBundle, IEnumerable>> completionList = null;
        this.pathToCompletionList.TryGetValue(path, out completionList);

        // The presence of a list, not its length, marks a path as having a load pending.
        return completionList != null;
      }

      public void AddCompletion(string path, System.Func<AssetBundle, IEnumerable> completion)
      {
        if (path == null || completion == null)
        {
          return;
        }

        List<System.Func<AssetBundle, IEnumerable>> completionList = null;
        this.pathToCompletionList.TryGetValue(path, out completionList);

        if (completionList == null)
        {
          completionList = new List<System.Func<AssetBundle, IEnumerable>>();
          this.pathToCompletionList[path] = completionList;
        }

        completionList.Add(completion);
      }

      public ICollection<System.Func<AssetBundle, IEnumerable>> GetAndClearCompletions(string path)
      {
        if (path == null)
        {
          return null;
        }

        List<System.Func<AssetBundle, IEnumerable>> completionList = null;
        this.pathToCompletionList.TryGetValue(path, out completionList);

        if (completionList == null)
        {
          return null;
        }

        this.pathToCompletionList.Remove(path);

        return completionList;
      }
    }
  }
}
