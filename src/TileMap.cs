/*
 * Spawns tile instances from prefabs looked up by class name. Both SpawnTile forms take the first
 * TileInfo whose name matches, clone that prefab's GameObject and return its Tile component. When
 * no prefab is listed, they return null.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(fileName = "New TileMap", menuName = "Hanazuki/TileMap")]
public class TileMap : ScriptableObject
{
    public TileInfo[] tileInfo;

    public Tile SpawnTile(TileModel o)
    {
        // Uses the runtime type's namespace-qualified name, so each TileModel subclass needs its
        // own entry.
        Type type = o.GetType();
        Tile taget = GetPrefab(type.FullName);
        if (taget)
        {
            return Instantiate(taget.gameObject).GetComponent<Tile>();
        }

        return null;
    }

    public Tile SpawnTile(string name)
    {
        Tile target = GetPrefab(name);
        if (target)
        {
            return Instantiate(target.gameObject).GetComponent<Tile>();
        }

        return null;
    }

    Tile GetPrefab(string fullName)
    {
        foreach (var value in tileInfo)
        {
            if (value.fullClassName == fullName)
            {
                return value.tilePrefab;
            }
        }

        return null;
    }
}
