/*
 * Inspector data for one ultimate prefab: its unlock requirements, its camera framing and the
 * marker and icon prefabs shown while it is locked. UltimateTile loads it from Resources and
 * compares RequiredTokens and RequiredLevel to decide when to unlock.
 */
using UnityEngine;

public class UltimateInfo : MonoBehaviour
{
	[SerializeField]
	private Transform _focus;
	
	[SerializeField]
	private UltimateMarker _markerPrefab;
	
	[SerializeField]
	private GameObject _iconPrefab;

	[SerializeField]
	private int _requiredLevel = 1;

	[SerializeField]
	private int _requiredTokens = 10;

	[SerializeField]
	private int _requiredGems = 4;

	[SerializeField]
	private float _cameraDistance = 5f; 
	
	[SerializeField]
	private float _cameraAngle = 5f;

	public int RequiredLevel { get { return _requiredLevel; } }
	public int RequiredTokens { get { return _requiredTokens; } }
	public int RequiredGems { get { return _requiredGems; } }
	public Transform FocusTarget { get { return _focus; } }
	public float CameraDistance { get { return _cameraDistance; } }
	public float CameraAngle { get { return _cameraAngle; } }
	public UltimateMarker MarkerPrefab { get { return _markerPrefab; } }
	public GameObject IconPrefab { get { return _iconPrefab; } }
}
