/*
 * Chooses a tree configuration, a mesh prefab with fruit positions and rotations, by matching
 * prefab names. Trees match on mood and level; plants match on shape.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TreeConfig
{
	[System.Serializable]
	public class FruitPlacement
	{
		public Vector3 Position;
		public Quaternion Rotation;
	}

    public GameObject TreeMeshPrefab;
    public List<FruitPlacement> FruitPlacements;
}

[CreateAssetMenu(fileName = "New TreeConfigs", menuName = "Hanazuki/TreeConfigs")]
public class TreeConfigs : ScriptableObject {
    public List<TreeConfig> Configs;

    /// <summary>
    /// Level 0 gives 0, 1–4 give 1, 5–9 give 2, and everything else gives 3, including negative
    /// levels.
    /// </summary>
    public int GetModelLevel( TreeModel tree )
    {
        return tree.Level == 0 ? 0 
			: tree.Level >= 1 && tree.Level < 5 ? 1 
			: tree.Level >= 5 && tree.Level < 10 ? 2 
			: 3;
    }

    public TreeConfig GetTreeConfig( TreeModel tree )
    {
		int level = GetModelLevel( tree );

        // Drops the mood's first letter: a FeistyFury tree at level 7 is bucket 2, so the first
        // prefab name ending in "2" and containing "eistyFury" is chosen.
        string moodString = tree.Mood.ToString().Substring(1);
		string levelString = Mathf.Min( 3, level ).ToString();

        foreach ( TreeConfig c in Configs )
        {
			if ( c.TreeMeshPrefab.name.EndsWith( levelString ) && c.TreeMeshPrefab.name.Contains( moodString ) ) {
                return c;
            }

		}

        return null;
    }

    public TreeConfig GetTreeConfig( PlantModel plant )
    {
        // Shape is capped at 2 and mood is ignored: shape 5 takes the first prefab name ending in
        // "2".
        string shapeString = Mathf.Min( 2, plant.Shape ).ToString();

        foreach ( TreeConfig c in Configs )
        {
            if ( c.TreeMeshPrefab.name.EndsWith( shapeString ) )
            {
                return c;
            }

        }

        return null;
    }
}
