/*
 * Outfit asset: a prefab with its mood and the treasure IDs tied to it.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Hanazuki/RalratecOutfit", order = 1)]
public class RalratecOutfit : ScriptableObject
{
    public GameObject prefab;
    public Mood mood;
    public string[] treasureIds;
}
