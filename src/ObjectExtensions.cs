using Sigh.UI;
using UnityEngine;

/// <summary>
/// ObjectUtilityクラス
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Returns true and logs when specimen is null. The parameter is object, so this is a plain
    /// reference check.
    /// </summary>
    public static bool NullError(this object specimen, string msg = null) {
        
        if (specimen != null) return false;
        
        if (string.IsNullOrEmpty(msg))
            Debug.LogError("<"+ specimen +">がnullです");
        else
            Debug.LogError(msg);

        return true;
    }
}
