using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.IO;

#if UNITY_EDITOR
using UnityEditor;
#endif


namespace Sigh.AssetBundle
{
    public class AssetBundleManager : MonoBehaviour
    {
        static AssetBundleManager _instance;

        /// <summary>
        ///  キャッシュされているアセットバンドル全てを取得するプロパティ
        /// </summary>
        public static IReadOnlyDictionary<string, UnityEngine.AssetBundle> cashingAssetBundleDictionaly
            => _instance._assetBundleMap.Concat(_instance._dontDestroyAssetBundleMap).GroupBy(
                pair => pair.Key,
                (_, pairs) => pairs.First()
                ).ToDictionary(pair => pair.Key, pair => pair.Value);
        
        /// <summary>
        ///  管理されているアセットバンドル(シーン遷移で破棄される方)を取得するプロパティ
        /// </summary>
        public static IReadOnlyDictionary<string, UnityEngine.AssetBundle> assetBundleMap => _instance._assetBundleMap;
        
        /// <summary>
        /// Editor上で見やすく情報を表示する用
        /// </summary>
        [SerializeField]
        List<string> _cashingAssetBundles = new List<string>();
        Dictionary<string, UnityEngine.AssetBundle> _assetBundleMap = new Dictionary<string, UnityEngine.AssetBundle>();
        Dictionary<string, UnityEngine.AssetBundle> _dontDestroyAssetBundleMap = new Dictionary<string, UnityEngine.AssetBundle>();
        List<string> _loadingAssetBundleNameList = new List<string>();
        [SerializeField]
        List<string> _notExistAssetBundleNameList = new List<string>();

        /// <summary>
        /// アセットバンドル名からパスを返す
        /// </summary>
        public static string NameToAssetBandlePath(string name)
        {
            string runTimeOS = "StandaloneWindows";

            return Application.streamingAssetsPath + "/" + runTimeOS + "/" + name;
        }

        /// <summary>
        /// 既にアセットバンドルが読み込まれているか
        /// </summary>
        public static bool isExists(string name) => _instance._assetBundleMap.ContainsKey(name.ToLower()) || _instance._dontDestroyAssetBundleMap.ContainsKey(name.ToLower());

        public static bool isLoading(string name) => _instance._loadingAssetBundleNameList.Any(x => x == name.ToLower());

        /// <summary>
        /// 既に読み込まれているか、もしくは同時読み込み中か
        /// </summary>
        public static bool isHold(string name) => isExists(name) || isLoading(name);

        /// <summary>
        /// インスペクタで見やすく表示するためのメソッド
        /// </summary>
        void _UpdateShowAssetBundles()
        {
            _cashingAssetBundles.Clear();
            _dontDestroyAssetBundleMap.ToList().ForEach(element => _cashingAssetBundles.Add(element.Key));
            _assetBundleMap.ToList().ForEach(element => _cashingAssetBundles.Add(element.Key));
        }

        void Awake()
        {
            if (_instance != null)
            {
                Debug.LogWarning("AssetBundleManagr is already exist");
                return;
            }

            _instance = this;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを読み込む　シーンが切り替わっても破棄されない
        /// </summary>
        public static void LoadAsDontDestroy(IEnumerable<string> assetBundleNameList) => assetBundleNameList.ToList().ForEach(name => LoadAsDontDestroy(name));

        /// <summary>
        /// 指定したアセットバンドルを読み込む　シーンが切り替わっても破棄されない
        /// </summary>
        public static void LoadAsDontDestroy(string assetBundleName)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return;
            }
            assetBundleName = assetBundleName.ToLower();

            if(isHold(assetBundleName))
            {
                Debug.LogWarning($"<{assetBundleName}>はすでに読み込まれています");
                return;
            }
            byte[] file = null;
            UnityEngine.AssetBundle resultAssetBundle = null;

            Debug.Log($"load as don't destroy <{assetBundleName}>");

            try
            {
                file = _ReadAllBytes(NameToAssetBandlePath(assetBundleName));
                if(file == null)
                {
                    return;
                }
                resultAssetBundle = UnityEngine.AssetBundle.LoadFromMemory(file);
            }
            catch (Exception e)
            {                
                Debug.LogWarning(e.Message);
            }

            if (resultAssetBundle)
            {
                _instance._dontDestroyAssetBundleMap.Add(assetBundleName , resultAssetBundle);
                _instance._UpdateShowAssetBundles();
                return;
            }
            else
            {
                Debug.LogWarning($"<{assetBundleName}>の読み込みに失敗しました");
            }
        }
        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む　シーンが切り替わっても破棄されない
        /// </summary>
        public static Coroutine LoadAsDontDestroyAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            return _instance._LoadAsDontDestroyAsync(assetBundleName, loadedCallback);
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む　シーンが切り替わっても破棄されない
        /// </summary>
        Coroutine _LoadAsDontDestroyAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            return _instance.StartCoroutine(_LoadAsDontDestroyAsyncCore(assetBundleName, loadedCallback));
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む　シーンが切り替わっても破棄されない
        /// </summary>
        IEnumerator _LoadAsDontDestroyAsyncCore(IEnumerable<string> assetBundleName, Action LoadedCallback = null)
        {            
            foreach (string assetBundle in assetBundleName)
            {
                if (!string.IsNullOrEmpty(assetBundle))
                {
                    string loadName = assetBundle.ToLower();                    
                    
                    if (isHold(loadName))
                    {
                        Debug.LogWarning("同名のアセットバンドルの読み込みは無効です。");
                        continue;
                    }

                    byte[] file = null;
                    AssetBundleCreateRequest resultAssetBundle = null;

                    Debug.Log($"load as don't destroy <{assetBundle}>");

                    try
                    {
                        file = _ReadAllBytes(NameToAssetBandlePath(loadName));
                        if (file == null)
                        {
                            continue;
                        }
                        resultAssetBundle = UnityEngine.AssetBundle.LoadFromMemoryAsync(file);                        
                    }
                    catch (Exception e)
                    {                        
                        Debug.LogWarning(e.Message);
                        Debug.LogWarning($"<{assetBundle}>の読み込みに失敗しました");
                        continue;
                    }

                    yield return new WaitWhile(() => resultAssetBundle.isDone == false);

                    if (resultAssetBundle.assetBundle != null)
                    {
                        _dontDestroyAssetBundleMap.Add(loadName, resultAssetBundle.assetBundle);
                    }
                    else
                    {
                        Debug.LogWarning($"<{assetBundle}>の読み込みに失敗しました");
                    }
                }
            }

            _UpdateShowAssetBundles();
            LoadedCallback?.Invoke();
        }

        /// <summary>
        /// コレクションで渡されたアセットバンドルのデータを読み込み
        /// </summary>
        public static void Load(IEnumerable<string> assetBundleNameList)
            => assetBundleNameList.ToList().ForEach(name => Load(name));

        /// <summary>
        /// アセットバンドルのデータを読み込み
        /// </summary>
        public static void Load(string assetBundleName)
        {
            assetBundleName = assetBundleName.ToLower();
            
            if(isHold(assetBundleName))
            {
                Debug.LogWarning($"<{assetBundleName}>はすでに読み込まれています");
                return;
            }
            byte[] file = null;
            UnityEngine.AssetBundle resultAssetBundle = null;

            Debug.Log($"load<{assetBundleName}>");

            try
            {
                file = _ReadAllBytes(NameToAssetBandlePath(assetBundleName));
                if(file == null)
                {
                    return;
                }
                resultAssetBundle = UnityEngine.AssetBundle.LoadFromMemory(file);
            }
            catch (Exception e)
            {                
                Debug.LogWarning(e.Message);
            }

            if (resultAssetBundle)
            {
                _instance._assetBundleMap.Add(assetBundleName , resultAssetBundle);
                _instance._UpdateShowAssetBundles();
                return;
            }
            else
            {
                Debug.LogWarning($"<{assetBundleName}>の読み込みに失敗しました");
            }
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む
        /// </summary>
        public static Coroutine LoadAsync(string assetBundleName, Action loadedCallback = null)
        {
            var names = new List<string>();
            names.Add(assetBundleName);
            return LoadAsync(names, loadedCallback);
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む
        /// </summary>
        public static Coroutine LoadAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            return _instance._LoadAsync(assetBundleName, loadedCallback);
        }

        /// <summary>
        /// 配列に格納されたアセットバンドルを非同期に読み込む
        /// </summary>
        Coroutine _LoadAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            var loadingAssetBundleNames = new List<string>();

            //すでに読み込まれているアセットバンドルは除く
            foreach (var name in assetBundleName)
            {
                var loadName = name.ToLower();
                if (isHold(loadName))
                {
                    Debug.LogWarning($"<{loadName}>同名のアセットバンドルの読み込みは無効です。");
                }
                else
                {
                    _loadingAssetBundleNameList.Add(loadName);
                    loadingAssetBundleNames.Add(loadName);
                }
            }

            return _instance.StartCoroutine(_LoadAsyncCore(loadingAssetBundleNames, loadedCallback));
        }

        /// <summary>
        /// コルーチン中身
        /// </summary>
        IEnumerator _LoadAsyncCore(IEnumerable<string> assetBundleName, Action LoadedCallback = null)
        {
            foreach (string assetBundle in assetBundleName)
            {
                string loadName = assetBundle.ToLower();
                byte[] file = null;
                AssetBundleCreateRequest resultAssetBundle = null;

                Debug.Log($"load<{assetBundle}>");

                try
                {
                    file = _ReadAllBytes(NameToAssetBandlePath(loadName));
                    if(file == null)
                    {
                        _loadingAssetBundleNameList.Remove(loadName);
                        continue;
                    }
                    resultAssetBundle = UnityEngine.AssetBundle.LoadFromMemoryAsync(file);
                }
                catch (Exception e)
                {
                    //有効なアセットバンドルでないときに例外が投げられる
                    Debug.LogWarning(e.Message);
                    _loadingAssetBundleNameList.Remove(loadName);
                    continue;
                }

                yield return new WaitWhile(() => resultAssetBundle.isDone == false);

                if (resultAssetBundle.assetBundle != null)
                {
                    _assetBundleMap.Add(loadName,resultAssetBundle.assetBundle);
                }

                _loadingAssetBundleNameList.Remove(loadName);

                _UpdateShowAssetBundles();
                continue;
            }

            LoadedCallback?.Invoke();
        }

        /// <summary>
        /// パスにあるアセット検索依存があるならロードして返す
        /// </summary>
        public static T Find<T>(string assetName) where T : UnityEngine.Object
        {
            foreach (var assetBundle in _instance._assetBundleMap.Values)
            {
                if(assetBundle.Contains(assetName))
                {
                    return assetBundle.LoadAsset<T>(assetName);
                }
            }

            Debug.LogWarning($"読み込まれているアセットバンドルにアセット[{(assetName)}]は存在しません");

            return default(T);
        }


        /// <summary>
        /// アセットを検索しなければロードして返す
        /// </summary>
        public static T QueryAsset<T>(string bundleName, string assetName) where T : UnityEngine.Object
        {
            bundleName = bundleName.ToLower();
            assetName = assetName.ToLower();

            if (!isHold(bundleName))
            {
                Load(bundleName);
            }

            if (!cashingAssetBundleDictionaly.ContainsKey(bundleName)) 
            {
                Debug.LogWarning($"QueryAssetBundle<{bundleName}> is not exists");
                return default(T);
            }

            var assetBundle = cashingAssetBundleDictionaly[bundleName];
            if (assetBundle.Contains(assetName))
            {
                Debug.Log($"QueriedAsset<{bundleName}/{assetName}>");
                return assetBundle.LoadAsset<T>(assetName);
            }

            string containAssets = string.Empty;
            assetBundle.GetAllAssetNames().ToList().ForEach(x => containAssets += "\n" + x);
            Debug.LogWarning($"type<{typeof(T).Name}> Asset<{assetName}> is not contains in <{bundleName}>\n usable asset is: {containAssets}");
            
            return default(T);
        }

        /// <summary>
        /// アセットを検索しロードして返す(非同期)
        /// </summary>
        public static async UniRx.Async.UniTask<T> QueryAssetAsync<T>(string bundleName, string assetName) where T : UnityEngine.Object
        {
            bundleName = bundleName.ToLower();
            assetName = assetName.ToLower();

            if (!isHold(bundleName))
            {
                Load(bundleName);
            }

            await UniRx.Async.UniTask.WaitUntil(() => !isLoading(bundleName));

            if (!cashingAssetBundleDictionaly.ContainsKey(bundleName)) 
            {
                Debug.LogWarning($"QueryAssetBundle<{bundleName}> is not exists");
                return default(T);
            }

            var assetBundle = cashingAssetBundleDictionaly[bundleName];
            if (assetBundle.Contains(assetName))
            {
                Debug.Log($"QueriedAsset<{bundleName}/{assetName}>");
                return (T)await assetBundle.LoadAssetAsync<T>(assetName);
            }

            string containAssets = string.Empty;
            assetBundle.GetAllAssetNames().ToList().ForEach(x => containAssets += "\n" + x);
            Debug.LogWarning($"type<{typeof(T).Name}> Asset<{assetName}> is not contains in <{bundleName}>\n usable asset is: {containAssets}");
            
            return default(T);
        }


        public static void Unload(string assetBundleName)
        {
            assetBundleName = assetBundleName.ToLower();
            
            if(false == isHold(assetBundleName))
            {
                Debug.LogWarning($"アセットバンドルに{(assetBundleName)}は存在しません");
                return;
            }

            if(!isExists(assetBundleName))
            {
                Debug.LogError($"読み込み済みアセットバンドルに{(assetBundleName)}は存在しません");
                return;
            }
            
            var assetBundle = cashingAssetBundleDictionaly[assetBundleName];
            if (assetBundle != null)  
            {
                if (assetBundle.GetAllAssetNames().Length == 0)
                {
                    return;
                }
                
                if(_instance._assetBundleMap.ContainsKey(assetBundleName))
                {
                    _instance._assetBundleMap[assetBundleName].Unload(false);
                    _instance._assetBundleMap.Remove(assetBundleName);
                }
                else
                {                    
                    _instance._dontDestroyAssetBundleMap[assetBundleName].Unload(false);
                    _instance._dontDestroyAssetBundleMap.Remove(assetBundleName);
                }
                            
                Debug.Log($"Unloaded AssetBundle<{assetBundleName}>");
                
                _instance._UpdateShowAssetBundles();
            }
        }

        public static void Unload(IEnumerable<string> assetBundleNameList)
        {
            assetBundleNameList.ToList().ForEach(name => Unload(name));
        }

        /// <summary>
        /// 読み込みまくっているやつを一気に解放する
        /// </summary>
        public static void UnloadAll()
        {
            var removeAssetBandleNameList = new List<string>();
            foreach (var _name in _instance._assetBundleMap.Keys)
            {
                string name = _name.ToLower();
                _instance._assetBundleMap[name].Unload(false);
                removeAssetBandleNameList.Add(name);
            }

            for(int i=0;i < removeAssetBandleNameList.Count;i++)
            {
                Debug.Log($"unload:{removeAssetBandleNameList[i]}");
                _instance._assetBundleMap.Remove(removeAssetBandleNameList[i]);
            }
        }

        public static void Switch(IEnumerable<string> assetBandleNames)
        {
            _instance._assetBundleMap.Where(element => {
                foreach(string name in assetBandleNames)
                {
                    if(element.Key == name.ToLower())
                    {
                        return false;
                    }
                }

                return true;
            }).ToList().ForEach(element => Unload(element.Key));
                        
            foreach(string name in assetBandleNames)
            {
                if (!isHold(name.ToLower()))
                {
                    Load(name);
                }

            }
        }

        public static Coroutine SwitchAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            return _instance._SwitchAsync(assetBundleName, loadedCallback);
        }

        Coroutine _SwitchAsync(IEnumerable<string> assetBundleName, Action loadedCallback = null)
        {
            return _instance.StartCoroutine(_SwitchAsyncCore(assetBundleName, loadedCallback));
        }
        IEnumerator _SwitchAsyncCore(IEnumerable<string> assetBundleName, Action LoadedCallback = null)
        {
            _instance._assetBundleMap.Where(element => {
                foreach(string name in assetBundleName)
                {
                    if(element.Key == name.ToLower())
                    {
                        return false;
                    }
                }

                return true;
            }).ToList().ForEach(element => Unload(element.Key));

            foreach (string _bundleName in assetBundleName)
            {
                string bundleName = _bundleName.ToLower();
                if(!_instance._assetBundleMap.ContainsKey(bundleName))
                {
                    
                    byte[] file = null;
                    AssetBundleCreateRequest resultAssetBundle = null;

                    try
                    {
                        file = _ReadAllBytes(NameToAssetBandlePath(bundleName));
                        if(file == null)
                        {
                            continue;
                        }
                        resultAssetBundle = UnityEngine.AssetBundle.LoadFromMemoryAsync(file);
                    }
                    catch (Exception e)
                    {
                        //有効なアセットバンドルでないときに例外が投げられる
                        Debug.LogWarning(e.Message);
                        continue;
                    }

                    yield return new WaitWhile(() => resultAssetBundle.isDone == false);

                    if (resultAssetBundle.assetBundle != null)
                    {
                        _assetBundleMap.Add(bundleName,resultAssetBundle.assetBundle);
                                            _instance._UpdateShowAssetBundles();
                    }
                }
            }

            LoadedCallback?.Invoke();
        }

        public static UnityEngine.AssetBundle Get(string assetBundleName)
        {
            assetBundleName = assetBundleName.ToLower();
            
            if(isExists(assetBundleName))
            {
                return cashingAssetBundleDictionaly[assetBundleName];
            }
            
            Debug.LogWarning($"アセットバンドルDictionaryに{(assetBundleName)}は存在しません");
            return null;
        }

        static byte[] _ReadAllBytes(string filePath)
        {
            if (_instance._notExistAssetBundleNameList.Contains(filePath))
            {
                Debug.Log($"filePath<{filePath}> is already filed");
                return null;
            }

            if (!File.Exists(filePath))
            {                
                Debug.Log($"not find AssetFile!<{filePath}>");
                _instance._notExistAssetBundleNameList.Add(filePath);
                return null;
            }
            
            return File.ReadAllBytes(filePath);
        }
    }
}
