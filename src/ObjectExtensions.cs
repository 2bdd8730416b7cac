using Sigh.UI;
using UnityEngine;

/// <summary>
/// ObjectUtilityクラス
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Returns true and logs when specimen is null. A Unity object also counts as null when it is
    /// destroyed or unassigned, as its own == says.
    /// </summary>
    public static bool NullError(this object specimen, string msg = null) {
        
        if (specimen is Object unityObject ? unityObject != null : specimen != null) return false;
        
        if (string.IsNullOrEmpty(msg))
            Debug.LogError("<"+ specimen +">がnullです");
        else
            Debug.LogError(msg);

        return true;
    }
}
