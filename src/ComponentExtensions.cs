using Sigh.UI;
using UnityEngine;

/// <summary>
/// ComponentUtilityクラス
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得して返す。無ければError文を表示
    /// </summary>
    /// <typeparam name="_T">取得するコンポーネントの型</typeparam>
    /// <param name="component"> 対象のコンポーネント </param>
    /// <param name="failedMsg"> 該当コンポーネントがみつからなかった場合のエラーメッセージ </param>
    /// <returns> SearchComponentされたコンポーネント </returns>
    public static _T SearchComponent<_T>(this Component component, string failedMsg = null)
        where _T : Component
    {
        if (component.gameObject == null) {
            Debug.LogError("[SearchComponent]<" + typeof(_T).Name +">を取得しようとした<"+ component.name +">はGameObjectに属していません");
            return default(_T);
        }
        
        _T temp = component.GetComponent<_T>();
        // A non-empty failedMsg replaces the default log text. Either way null is returned, and
        // the caller must handle it.
        if (temp == null) {
            if (string.IsNullOrEmpty(failedMsg))
                Debug.LogError("[SearchComponent]<" + component.gameObject.name + ">内に<" + typeof(_T).Name +"> が見つかりませんでした");
            else 
                Debug.LogError(failedMsg);
        }

        return temp;
    }
    
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得し、<para />
    /// _componentがnullならば、あらためて検索する
    /// </summary>
    /// <typeparam name="_T">取得するコンポーネントの型</typeparam>
    /// <param name="component"> _Tの代入元 </param>
    /// <param name="gameObject"> _Tの検索対象 </param>
    /// <returns> 取得されたコンポーネント </returns>
    public static _T NullFind<_T>(this _T component, GameObject gameObject) where _T : Component
    {
        //_Cがnullならやり直し
        if (component != null)
            return component;
        
        // Reached only when component is null. Because _T is constrained to Component, a destroyed
        // component also counts as null here.
        component = gameObject.GetComponent<_T>();
        // The parameter is a copy, so the caller's field stays null unless it assigns the return
        // value.
        return component;
    }
    
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得し、<para />
    /// _componentがnullならば、SearchComponentする
    /// </summary>
    /// <typeparam name="_T">取得するコンポーネントの型</typeparam>
    /// <param name="component"> _Tの代入元 </param>
    /// <param name="gameObject"> _Tの検索対象 </param>
    /// <returns> 取得されたコンポーネント </returns>
    public static _T NullSearch<_T>(this _T component, GameObject gameObject) where _T : Component
    {
        //_Cがnullならやり直し
        if (component != null)
            return component;
        
        // Same as NullFind, but an absent component is also logged by the GameObject overload of
        // SearchComponent.
        component = gameObject.SearchComponent<_T>();
        return component;
    }
    
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得し、<para />
    /// _componentがnullならば、コンポーネントを生成する
    /// </summary>
    /// <typeparam name="_T">取得するコンポーネントの型</typeparam>
    /// <param name="component"> _Tの代入元 </param>
    /// <param name="gameObject"> _Tの検索対象 </param>
    /// <returns> 取得されたコンポーネント </returns>
    public static _T NullAttach<_T>(this _T component, GameObject gameObject) where _T : Component
    {
        //_Cをnullチェック
        component = NullFind(component, gameObject);
        // An existing component on gameObject is reused, so a second one is never added while one
        // is present.
        if (component != null)
            return component;
        
        //_Cがnullならやり直し
        component = gameObject.AddComponent<_T>();
        return component;
    }
}
