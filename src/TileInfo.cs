/*
 * Links a full class name to the Tile prefab that TileMap spawns for it.
 */
using UnityEngine;
[System.Serializable]
public class TileInfo {
    public string fullClassName;
    public Tile tilePrefab;
}
