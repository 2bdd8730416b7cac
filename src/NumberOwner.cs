/*
 * Shows an integer as a row of digit sprites, one child object per digit. Changing Number relays
 * out the row only when it differs from the last value shown: sprite widths plus margins give the
 * row width, which alignment turns into a start offset. Afterwards each digit that changed,
 * compared right-aligned, runs its callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberOwner : MonoBehaviour
{
    private enum AlignmentMode
    {
        Left,
        Center,
        Right,
    }

    public class NumberObject
    {
        public GameObject gameobject;
        public SpriteRenderer spriteRenderer;
        public NumberObjectFunc OnChangeNumberFunc;
        
        public NumberObject(GameObject _gameObject)
        {
            gameobject = _gameObject;
            spriteRenderer = _gameObject.AddComponent<SpriteRenderer>();

            OnChangeNumberFunc = (_numObject) => { };
        }
        public void OnChangeNumber()
        {
            OnChangeNumberFunc(this);//関数呼び出し
        }

    }
    public delegate void NumberObjectFunc(NumberObject _numObject);
    
    
    [SerializeField]
    private AlignmentMode m_AlignmentMode = AlignmentMode.Center;
    [SerializeField]
    private string m_SortingLayerName = "Default";
    [SerializeField]
    private float m_Margin = 3f;
    [SerializeField]
    private List<Sprite> m_NumberSprite = new List<Sprite>();
    
    private List<NumberObject> m_NumberObjectList = new List<NumberObject>();
    private int m_Number;
    public int Number {
        get{
            return m_Number;
        }

        set{
            m_Number = value;
            // Compares against the last displayed value, not the previous m_Number, so redundant
            // sets skip relayout.
            if (m_Number == m_LastNumber) return;
            RePlaceNumber();
        }
    }
    private int m_LastNumber;

    public void AddNumber(int _add)
    {
        m_Number += _add;
        if (m_Number == m_LastNumber) return;
        RePlaceNumber();
    }
    /// <summary>
    /// Only digit objects that already exist get the callback; ones added later by AddNumberObject
    /// keep the empty default.
    /// </summary>
    public void SetOnChangeNumberFunc(NumberObjectFunc _setFunc)
    {
        foreach (NumberObject numObj in m_NumberObjectList)
        {
            numObj.OnChangeNumberFunc = _setFunc;
        }
    }
    private void RePlaceNumber()
    {
        //初め
        // There is no sprite for a minus sign, so a negative number shows its digits only.
        string strNumber = m_Number.ToString().TrimStart('-');
        List<int> numList = NumSplit(strNumber);
        //おしり
        int digit = strNumber.Length;

        //なにも表示しない
        foreach (NumberObject numObj in m_NumberObjectList)
        {
            // Clears every digit first so objects beyond the new digit count stay blank when the
            // number gets shorter.
            numObj.spriteRenderer.sprite = null;
        }
        if (digit == 0) {
            m_NumberObjectList[0].spriteRenderer.sprite = m_NumberSprite[0];
            return;
        }
        
        if (m_NumberObjectList.Count < digit) AddNumberObject(digit-m_NumberObjectList.Count);
        
        //全てのエレメントの幅を調べる
        float allWidth = 0f, elementX;
        for (int i = 0; i < digit; i++)
        {
            // The digit value indexes the sprite list directly, so entry n must be the sprite for
            // n.
            Sprite sprite = m_NumberSprite[numList[i]];
            m_NumberObjectList[i].spriteRenderer.sprite = sprite;
            allWidth += sprite.bounds.size.x;
        }
        // Example: three sprites 1 wide with margin 3 give 3 + 2 × 3 = 9.
        allWidth += (digit - 1) * m_Margin;
        
        //最も左にあるエレメントの座標を調べる
        float firstX = 0;
        switch (m_AlignmentMode) 
        {
            case AlignmentMode.Left:
                firstX = 0;
                break;
            case AlignmentMode.Center:
                // Center puts the row's midpoint at the origin: width 9 gives firstX -4.5, so
                // digits land at -4.5, -0.5 and 3.5.
                firstX = -(allWidth / 2f);
                break;
            case AlignmentMode.Right:
                firstX = -allWidth;
                break;
        }
        
        //そのエレメントから幅に応じて配置していく
        elementX = 0f;
        for (int i = 0; i < digit; i++)
        {
            m_NumberObjectList[i].gameobject.transform.localPosition =
                new Vector2(firstX + elementX, 0f);
            elementX += m_NumberObjectList[i].spriteRenderer.sprite.bounds.size.x + m_Margin;
        }
        //変わった文字の分だけ関数呼ぶ
        string strLastNum = m_LastNumber.ToString().TrimStart('-');
        List<int> lastList = NumSplit(strLastNum);
        // Digits are compared from the right; 128 to 135 calls indices 2 and 1. Positions only the
        // longer number has get no call.
        for (int i = 1; i <= numList.Count && i <= lastList.Count; i++)
        {
            if (lastList[lastList.Count - i] != numList[numList.Count - i]) 
                m_NumberObjectList[numList.Count - i].OnChangeNumber();
        }
        
        m_LastNumber = m_Number;//最後に代入
    }

    private void AddNumberObject(int _amount = 1)
    {
        //たすしょり
        for (int i = _amount; 0 < i; i--)
        {
            // A blank template is cloned under this transform, then the template itself is
            // destroyed; the clone gets its SpriteRenderer and sorting layer.
            GameObject template = new GameObject();
            NumberObject numObj = new NumberObject(Instantiate(template, transform));
            Destroy(template);
            numObj.spriteRenderer.sortingLayerName = m_SortingLayerName;
            m_NumberObjectList.Add(numObj);
            
        }
        
    }

    private List<int>NumSplit(string _stringNum)
    {
        List<int> numList = new List<int>();
        foreach (char c in _stringNum)
        {
            numList.Add(int.Parse(c.ToString()));
        }
        return numList;
    }


    // Start is called before the first frame update
    void Start()
    {
        // Ten sprites are needed for digits 0 to 9; with fewer, nothing is created or drawn.
        if (m_NumberSprite.Count < 10) {
            Debug.Log("[Bug]: NumberSpriteの数が足りていません");
            return;
        }
        m_LastNumber = 0;
        AddNumberObject();
        // Number = 0 returns early because it equals m_LastNumber, so RePlaceNumber is called
        // directly to draw the first zero.
        Number = 0;
        RePlaceNumber();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
