/*
 * Stores camera offsets for each contextual menu type. TryGetSetting scans the list and returns
 * the first setting whose type matches. When none matches, it gives null and false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New ContextualMenuSettings", menuName = "Hanazuki/ContextualMenuSettings" )]
public class ContextualMenuSettings : ScriptableObject {
	public List<ContextualMenuSetting> _contextualMenuSettings;

	public bool TryGetSetting( ContextualMenuType type, out ContextualMenuSetting setting )
	{
		foreach ( var s in _contextualMenuSettings ) {
			if ( type == s.ContextType ) {
				setting = s;
				return true;
			}
		}

		setting = null;
		return false;
	}
}

[System.Serializable]
public class ContextualMenuSetting {
	[SerializeField]
	private ContextualMenuType _type;

	/// <summary>
	/// The rotation is entered as Euler angles in degrees and converted to a quaternion on every
	/// read.
	/// </summary>
	public Quaternion CameraRotationAugmentation
	{
		get
		{
			return Quaternion.Euler( _cameraRotationAugmentation );
		}
	}

	[SerializeField]
	private Vector3 _cameraRotationAugmentation;

	public Vector3 CameraPositionAugmentation;

	public float CameraRotationAugmentationSpeed;
	public float CameraPositionAugmentationSpeed;

	public ContextualMenuType ContextType
	{
		get { return _type; }
	}
}
