/*
 * Holds a bundle path and an asset name, given separately or as one string split at its first
 * slash.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Sigh.AssetBundle
{
    public class AssetBundleReference
    {
        public string path => _path;
        public string assetName => _assetName;

        string _path = string.Empty;
        string _assetName = string.Empty;

        public AssetBundleReference(string path, string assetName)
        {
            _path = path;
            _assetName = assetName;
        }

        public AssetBundleReference(string reference)
        {
            // For "ui/icons/star", the match is "/icons/star", so the asset name is "icons/star"
            // and the path is "ui".
            _assetName = Regex.Match(reference, "/.*$").Value.Substring(1); // 最初の / より後ろを取得
            _path = Regex.Replace(reference, "/" + Regex.Escape(_assetName), "");//最初の / + アセット名 を置換でパスに
        }        
    }
}
