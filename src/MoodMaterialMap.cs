/*
 * Finds materials for a mood by searching material names in a full set and a lite set. The lite
 * set also supplies a shadow material. Each search returns the first array entry whose name
 * matches.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "New MoodMaterialMap", menuName = "Hanazuki/MoodMaterialMap" )]
public class MoodMaterialMap : ScriptableObject {
    [SerializeField]
    private Material[] _materials;

    [SerializeField]
	private Material[] _materials_lite;

	/// <summary>
	/// Takes any name containing the mood name, including level variants, so array order decides
	/// which material comes back.
	/// </summary>
	public bool TryGetMaterial( Mood mood, out Material material )
	{
		foreach ( Material m in _materials ) {
			if ( m.name.Contains( mood.ToString() ) ) {
				material = m;
				return true;
			}
		}

		material = null;
		return false;
	}

	public bool TryGetMaterial( Mood mood, int level, out Material material )
	{
		// FeistyFury at level 2 searches for "FeistyFury_Level2". Because this is a substring
		// test, "FeistyFury_Level20" would match as well.
		string nameToCheck = mood.ToString() + "_" + "Level" + level;
		foreach ( Material m in _materials ) {
			if ( m.name.Contains( nameToCheck ) ) {
				material = m;
				return true;
			}
		}

		material = null;
		return false;
	}

    public bool TryGetLiteMaterial( Mood mood, out Material material )
    {
        foreach ( Material m in _materials_lite ) {
            if ( m.name.Contains( mood.ToString() ) ) {
                material = m;
                return true;
            }
        }

        material = null;
        return false;
    }

    public Material GetShadowMaterial()
    {
        foreach ( Material m in _materials_lite ) {
            if ( m.name == "Ralratec_Lite_Shadow" ) {
                return m;
            }
        }

        return null;
    }
}
