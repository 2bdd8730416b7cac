using UnityEngine;

/// <summary>
/// Cameraのルートにアタッチして、すべてのオブジェクトの小数点以下の座標を見た目だけ四捨五入し、フィルタリングをPointにすることで対策
/// </summary>

public class OptimisationPixelRenderingComponent : MonoBehaviour {

    //一時保存領域
    private Vector3 m_CashPosition;
    /// <summary>
    /// These hold the real values from LateUpdate until OnRenderObject, so the rounding only
    /// affects what is drawn. A position of 1.2 draws at 1, and a scale of 0.4 draws at 0.
    /// </summary>
    private Vector3 m_CashScale;

    //Update()の後に呼び出される処理
    void LateUpdate () {
        
        //Position位置の退避
        m_CashPosition = this.transform.localPosition;

        //すべてのPositionの有効数値を四捨五入
        this.transform.localPosition = new Vector3(
            Mathf.RoundToInt(m_CashPosition.x),
            Mathf.RoundToInt(m_CashPosition.y),
            Mathf.RoundToInt(m_CashPosition.z)
        );

        //ローカルスケールの退避
        m_CashScale = this.transform.localScale;

        //すべてのスケールの有効数値を四捨五入
        this.transform.localScale = new Vector3(
            Mathf.RoundToInt(m_CashScale.x),
            Mathf.RoundToInt(m_CashScale.y),
            Mathf.RoundToInt(m_CashScale.z)
        );
    }

    //描画オブジェクト出力後に実行される処理
    void OnRenderObject()
    {
        //座標の復元
        this.transform.localPosition = m_CashPosition;
        // OnRenderObject runs after a camera has rendered, so the unrounded values are back before
        // the next frame's logic reads them.
        this.transform.localScale = m_CashScale;
    }
}
