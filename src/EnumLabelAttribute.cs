using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class EnumLabelAttribute : PropertyAttribute
{
    /// <summary>
    /// 項目に表示する文字列リスト
    /// </summary>
    public string[] EnumNames {get; private set;} // 読み取り専用とする
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enumType"></param>
    public EnumLabelAttribute(Type enumType)
    {
        // Names follow the enum's declared order. Enum.GetNames throws if enumType is not an enum.
        this.EnumNames = Enum.GetNames(enumType);
    }
}
