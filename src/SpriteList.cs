/*
 * Component that only holds a public sprite list, editable in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteList : MonoBehaviour {
    public List<Sprite> spriteContent;
}
