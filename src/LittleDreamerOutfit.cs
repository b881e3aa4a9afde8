/*
 * Outfit asset: an ID, head, back and tail meshes, and face and body textures.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Hanazuki/LittleDreamerOutfit")]
public class LittleDreamerOutfit : ScriptableObject {
    public string id;
    public GameObject headMesh;
    public GameObject backMesh;
    public GameObject tailMesh;
    public Texture faceText;
    public Texture bodyText;
}
