/*
 * Blinks the sprite on the same object by toggling its SpriteRenderer on a countdown timer. The
 * sprite stays visible for m_BlinkInterval seconds and hidden for m_BlinkTime seconds. If no
 * SpriteRenderer exists, a warning is logged and only this component is removed, so Update never
 * reaches a missing renderer.
 */
using Sigh;
using UnityEngine;

public class BlinkDirection : MonoBehaviour {

    //点滅の時間、通常時間
    [SerializeField] private float m_BlinkInterval = 0.8f;
    [SerializeField] private float m_BlinkTime = 0.2f;

    //点滅等を操作する描画クラス
    private SpriteRenderer m_SpriteRenderer;

    private float m_Timer = 0;

    void Start()
    {
        m_Timer = m_BlinkInterval;

        //スプライトレンダなどの必要要素があるかの存在チェック
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (m_SpriteRenderer == null)
        {
            Debug.Log("[Warning]: SpriteRendererが" + gameObject.name + "に存在しません。");
            Destroy(this);
            return;
        }
    }

    void Update()
    {
        //点滅させる
        m_Timer -= Time.deltaTime;
        // The timer is reset rather than carried over, so time left over after a long frame is
        // dropped. With the defaults the sprite shows for 0.8 s, then hides for 0.2 s.
        if(m_Timer <= 0)
        {
            bool enabled = !m_SpriteRenderer.enabled;
            m_SpriteRenderer.enabled = enabled;

            if(enabled)
            {
                m_Timer = m_BlinkInterval;
            }
            else
            {
                m_Timer = m_BlinkTime;
            }
        }
    }
}
