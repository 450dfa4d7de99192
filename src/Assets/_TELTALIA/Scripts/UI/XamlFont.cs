/*
 * Asset holding a font's source string and raw bytes, created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Noesis/XAML Font", fileName = "Font", order = 101)]
public class NoesisFont : ScriptableObject
{
    public string source;
    public byte[] content;
}
