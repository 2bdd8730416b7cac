using Sigh.UI;
using UnityEngine;

/// <summary>
/// ゲームオブジェクト関連のUtilityクラス
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得して返す。無ければError文を表示
    /// </summary>
    /// <typeparam name="_T">取得するコンポーネントの型</typeparam>
    /// <param name="gameObject"> 対象のゲームオブジェクト </param>
    /// <param name="failedMsg"> 該当コンポーネントがみつからなかった場合のエラーメッセージ </param>
    /// <returns> SearchComponentされたコンポーネント </returns>
    public static _T SearchComponent<_T>(this GameObject gameObject, string failedMsg = null)
        where _T : Component
    {
        _T temp = gameObject.GetComponent<_T>();
        // Logs and returns null when the component is absent. A non-empty failedMsg replaces the
        // default text, the same rule as the Component overload.
        if (temp == null) {
            if (string.IsNullOrEmpty(failedMsg))
                Debug.LogError("[SearchComponent]<" + gameObject.name + ">内に<" + typeof(_T).Name +"> が見つかりませんでした");
            else 
                Debug.LogError(failedMsg);
        }

        return temp;
    }
}
