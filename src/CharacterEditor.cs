/*
 * Holds the character editor's data: tatoo textures, per-character tatoo offsets and one material,
 * with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class TatooItem
{
    public Texture2D tatooTexture;
}

[System.Serializable]
public class CharacterItem
{
    public Vector2 tatooOffset;
}

public class CharacterEditor : MonoBehaviour
{
    public TatooItem[] tatoos;
    public CharacterItem[] characters;
    public Material tatooMat;
}
