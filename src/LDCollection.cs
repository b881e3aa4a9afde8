/*
 * Collection linking a Little Dreamer outfit to a scannable.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Hanazuki/CollectionLittleDreamer")]
public class LDCollection : Collection {
    public LittleDreamerOutfit outfit;
    public Scannable scannable;
}
