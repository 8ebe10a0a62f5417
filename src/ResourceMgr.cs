/*
 * Loads assets by table id or by path and keeps them in a path-keyed cache owned by one
 * scene-persistent manager. Each load tries Addressables first and falls back to Resources. Sprite
 * requests load a named SpriteAtlas through the same cache, then take a sprite from it. Results
 * come only through callbacks: at once for cached paths, and after the asynchronous load
 * otherwise.
 */
using System;
using System.Collections.Generic;
using PriroNex;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.U2D;
using Object = UnityEngine.Object;

public class ResourceMgr : MonoBehaviour

{
    /// <summary>
    /// Maps each path to its loaded asset. Only non-null results are stored, and entries are never
    /// removed.
    /// </summary>
    Dictionary<string, Object> ResourcePathDic;

    static ResourceMgr instance;

    ResourcePathSerialize mResourcePathSerialize => ExcelDataManager.Instance.mResourcePathSerialize;

    public static ResourceMgr Instance
    {
        get
        {
            if (instance == null)
            {
                // Init has to run before any load, because it creates the cache dictionary.
                instance = GameManager.Instance.AddManager<ResourceMgr>();
                instance.Init();
            }

            return instance;
        }
    }


    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        ResourcePathDic = new Dictionary<string, Object>();
    }

    /// <summary>
    ///加载png图片
    /// </summary>
    /// <param name="resouceID">reseource 表中id</param>
    /// <param name="action"></param>
    public void LoadSprite(int resouceID, Action<Sprite> action)
    {
        var resourcePath = mResourcePathSerialize.GetResourcePathData(resouceID);
        // An unknown id logs and returns without calling action, so the caller's callback never
        // fires.
        if (resourcePath == null)
        {
            Debug.LogError("图集:UIdata==null");
            return;
        }

        LoadSprite(resourcePath.Path, action);
    }

    public void LoadSprite(string name, Action<Sprite> action, string Atlas = "UI")
    {
        // The atlas is cached under its own name, so later sprites from the same atlas skip the
        // load.
        Load<SpriteAtlas>(Atlas, e =>
        {
            var sprite = e.GetSprite(name);
            if (sprite == null)
            {
                Debug.LogError("图集:UI或name:" + name + " 错误:");
            }

            action?.Invoke(sprite);
        });
    }


    public void Load<T>(int resourceid, Action<T> action) where T : Object
    {
        ResourcePath resourcePath = mResourcePathSerialize.GetResourcePathData(resourceid);
        if (resourcePath == null)
        {
            Debug.LogError("资源ID不存在：" + resourceid);
            return;
        }

        Load(resourcePath.Path, action);
    }

    public void Load<T>(string path, Action<T> action) where T : Object
    {
        T prefab = null;
        if (ResourcePathDic.ContainsKey(path))
        {
            // A cached entry is cast to T. Every request for a path must therefore use a type
            // compatible with the one first loaded under it.
            prefab = (T)ResourcePathDic[path];
            action?.Invoke(prefab);
            return;
        }


        var handle = Addressables.LoadAssetAsync<T>(path);
        handle.Completed += e =>
        {
            if (handle.Status != UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
            {
                // Resources.Load is the fallback when Addressables fails. If both fail, action is
                // still called, with null.
                prefab = Resources.Load<T>(path);
                if (prefab == null)
                {
                    Debug.LogError("路径出错请确认路径:" + path);
                }
            }
            else
            {
                prefab = handle.Result;
            }

            // Two requests for the same path made before either finishes will both load. This
            // check keeps the second Add from throwing.
            if (prefab != null && !ResourcePathDic.ContainsKey(path))
            {
                ResourcePathDic.Add(path, prefab);
            }

            action?.Invoke(prefab);
        };
    }
}
