/*
 * Dresses a little dreamer model in an outfit. It does this by instancing cloth and face materials
 * with the outfit's textures and spawning optional head, back and tail meshes under mount points.
 * Outfits arrive through event-bus subscriptions: a random unlocked outfit when the dreamer
 * appears, or a specific one by id. Id requests made while no dreamer exists are held as pending
 * and applied on the next appearance. The current outfit is static, so it carries over to any
 * swapper that is enabled later.
 */
using UnityEngine;
using System;

public class LittleDreamerOutfitSwapper : MonoBehaviour
{
	[SerializeField]
	private Material _ldClothsMaterialPrefab;

	[SerializeField]
	private Material _ldFaceMaterialPrefab;

	[SerializeField]
	private Texture _textureFaceDefault;

	[SerializeField]
	private SkinnedMeshRenderer _skinMeshRendererBody;

	[SerializeField]
	private MeshRenderer _meshRendererHood;

	[SerializeField]
	private MeshRenderer _meshRendererNeck;

	[SerializeField]
	private MeshRenderer _meshRendererFace;

	[SerializeField]
	private Transform _transHead;

	[SerializeField]
	private Transform _transBack;

	[SerializeField]
	private Transform _transTail;

	private ViewAssets _viewAsset;

	/// <summary>
	/// Being static, this is shared by every swapper instance, so a newly enabled one wears the
	/// last outfit equipped anywhere.
	/// </summary>
	private static LittleDreamerOutfit _currentOutfit;

	private LittleDreamerOutfit _newoutfit;

	void Awake()
	{
		_viewAsset = GameContext.Instance.ViewAssets;

		// Handlers are subscribed in Awake and removed in OnDestroy, so they stay live while the
		// object is disabled.
		HZPureEventBus.Instance.OnLittleDreamerAppeared.Subscribe(EquipRandomOutfit);
		HZPureEventBus.Instance.OnLittleDreamerSetOutfit.Subscribe(EquipOutfit);
	}
	
	void OnDestroy()
	{
		HZPureEventBus.Instance.OnLittleDreamerAppeared.Unsubscribe(EquipRandomOutfit);
		HZPureEventBus.Instance.OnLittleDreamerSetOutfit.Unsubscribe(EquipOutfit);
	}

	private void OnEnable()
	{
		if(_viewAsset == null)
		{
			_viewAsset = GameContext.Instance.ViewAssets;
		}

		if(_currentOutfit == null && _viewAsset != null)
		{
			EquipRandomOutfit();
		}
		else if(_currentOutfit != null)
		{
			EquipOutfit(_currentOutfit);
		}
	}

	/// <summary>
	/// Every call instantiates fresh cloth and face materials. The body, hood and neck share one
	/// cloth instance, and the face uses the default texture when the outfit has none.
	/// </summary>
	public void EquipOutfit(LittleDreamerOutfit outfit)
	{
		_currentOutfit = outfit;

		RemoveMeshes();

		Material clothMat = (Material)GameObject.Instantiate(_ldClothsMaterialPrefab);
		clothMat.SetTexture("_texture", _currentOutfit.bodyText);

		_skinMeshRendererBody.material = clothMat;
		_meshRendererHood.material = clothMat;
		_meshRendererNeck.material = clothMat;

		Material faceMat = (Material)GameObject.Instantiate(_ldFaceMaterialPrefab);
		if(_currentOutfit.faceText != null)
			faceMat.SetTexture("_texture", _currentOutfit.faceText);
		else
			faceMat.SetTexture("_texture", _textureFaceDefault);
		_meshRendererFace.material = faceMat;

		if(_currentOutfit.headMesh != null)
		{
			CreateMesh(_transHead, _currentOutfit.headMesh);
		}

		if(_currentOutfit.backMesh != null)
		{
			CreateMesh(_transBack, _currentOutfit.backMesh);
		}

		if(_currentOutfit.tailMesh != null)
		{
			CreateMesh(_transTail, _currentOutfit.tailMesh);
		}
	}

	private void EquipRandomOutfit()
	{
		if(_viewAsset == null)
		{
			_viewAsset = GameContext.Instance.ViewAssets;
		}

		if(_newoutfit != null)
		{
			EquipOutfit(_newoutfit);
			_newoutfit = null;
		}
		else
		{
			LittleDreamerOutfit[] outfits = _viewAsset.AllUnlockedLittleDreamerOutfits();
			if (outfits == null || outfits.Length == 0)
			{
				Debug.LogWarning("Warning: No LD outfits are unlocked");
				return;
			}

			// A pick equal to the current outfit is rerolled when there is a choice. With exactly
			// one outfit, that outfit is taken even if already worn.
			LittleDreamerOutfit outfit = null;
			while (outfit == null)
			{
				outfit = outfits[UnityEngine.Random.Range(0, outfits.Length)];
				if (outfit == _currentOutfit && outfits.Length > 1)
					outfit = null;
			}

			EquipOutfit(outfit);
		}
	}

	private void EquipOutfit(string id)
	{
		if(_viewAsset == null)
		{
			_viewAsset = GameContext.Instance.ViewAssets;
		}

		// Clearing the pending outfit first means a failed lookup also cancels an earlier queued
		// request.
		_newoutfit = null;
		LittleDreamerOutfit outfit = _viewAsset.GetLittleDreamerOutfit(id);
		if (outfit == null)
		{
			Debug.LogWarning("Warning: LD outfit for " + id + " return null");
			return;
		}

		if (GameContext.Instance.WorldModel.HasLittleDreamer)
		{
			EquipOutfit(outfit);
		}
		else
		{
			_newoutfit = outfit;
		}
	}

	/// <summary>
	/// The layer is copied from this object so the spawned piece is drawn with the same layer as
	/// the rest of the model.
	/// </summary>
	private void CreateMesh(Transform trans, GameObject gameObject)
	{
		gameObject = (GameObject)GameObject.Instantiate(gameObject);
		gameObject.transform.SetParent(trans, false);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.layer = this.gameObject.layer;
	}

	/// <summary>
	/// Every child of each mount is destroyed: Destroy is deferred to the end of the frame, so a
	/// second equip in the same frame still finds the pieces the first one removed and made.
	/// </summary>
	private void RemoveMeshes()
	{
		for(int i = 0; i < _transHead.childCount; i++)
		{
			GameObject.Destroy(_transHead.GetChild(i).gameObject);
		}

		for(int i = 0; i < _transBack.childCount; i++)
		{
			GameObject.Destroy(_transBack.GetChild(i).gameObject);
		}

		for(int i = 0; i < _transTail.childCount; i++)
		{
			GameObject.Destroy(_transTail.GetChild(i).gameObject);
		}

	}
}
