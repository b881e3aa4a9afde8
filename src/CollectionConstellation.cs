/*
 * Constellation collection: an ID, a model, a mood and the scannables belonging to it.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu( menuName = "Hanazuki/CollectionConstellation" )]
public class CollectionConstellation : Collection {
    public string id;
    public GameObject model;
    public Mood mood;
    public Scannable[] collection;
}
