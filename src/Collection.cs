/*
 * Base asset for collections; holds a description used by its subclasses.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/Constellation" )]
public class Collection : ScriptableObject {
    public string description;
}
