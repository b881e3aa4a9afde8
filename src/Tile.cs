using System.Collections;
using UnityEngine;

/// <summary>
/// Tiles make up tree. A tile can carry other tiles on top it.
/// Right now we only use general tiles and fruit but in the future we might
/// use different sorts of tiles like buildings/creatures or plants that live on rocks.
/// </summary>
public class Tile : MonoBehaviour {
    [SerializeField]
    private Transform objectAnchor;

    /// <summary>
    /// Setting the model immediately refreshes the view.
    /// </summary>
    public TileModel TileModel {
        get { return _tileModel; }
        set {
            _tileModel = value;
            UpdateView();
        }
    }

    public Mood Mood {
        get { return _tileModel.Mood; }
    }

    [SerializeField] private TileModel _tileModel;
    protected Animator stateAnimator;

	/// <summary>
    /// Updates the tile.
	/// Nothing will happen if somewhere nothing changed. This method will be called
	/// by the board visualization whenever the board changed or if some attribute of an individual
	/// tile changed.
	/// </summary>
    virtual public void UpdateView() {
    }

    virtual protected void Awake() {
        stateAnimator = GetComponent<Animator>();
   	}

    /// <summary>
    /// Returns the game object anchor if set, else the tile root object itself.
    /// </summary>
    public Transform GetObjectAnchor() {
		// A Unity null check, so a destroyed anchor also falls back to the tile itself.
		if ( objectAnchor != null ) {
            return objectAnchor;
		}

        return transform;
    }

    virtual public void Remove() {
    	HZViewEventBus.Instance.OnDeletedTileViewModel.Publish(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Disables the colliders and children at once so the tile is gone for play. The object itself
    /// is destroyed ten seconds later.
    /// </summary>
    public IEnumerator DestroyLater() {
        var colliders = GetComponents<Collider>();
        foreach(var co in colliders) {
            co.enabled = false;
        }
        for(int i = 0; i < transform.childCount; ++i) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(10);
        Destroy(gameObject);
    }

    public void SetParentObject(Transform parent) {
        transform.SetParent(parent);
        MoveToParent();
    }

    /// <summary>
    /// Attaches to the parent's anchor and resets the local position, rotation and scale to
    /// identity.
    /// </summary>
    public void SetParentObject(Tile parent) {
		transform.SetParent( parent.GetObjectAnchor() );
        MoveToParent();
    }

    public void MoveToParent() {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Keeps only the local yaw, so the tile turns toward the camera without tilting.
    /// </summary>
    public void FacePlayer() {
        transform.LookAt(Camera.main.transform, transform.position);
        Vector3 angle = transform.localEulerAngles;
        angle.x = 0;
        angle.z = 0;
        transform.localEulerAngles = angle;
    }

    /// <summary>
    /// Keeps the current heading flattened onto the parent's up plane. The null check on parent
    /// only guards the up vector, since GetObjectAnchor is still called on parent.
    /// </summary>
    public void SetParentObjectKeepRotation(Tile parent) {
        Vector3 parentUp = parent ? parent.transform.up : transform.up;
        Vector3 forward = Vector3.ProjectOnPlane(transform.forward, parentUp);
        transform.SetParent(parent.GetObjectAnchor());
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.LookRotation(forward, parentUp);
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Follows the first child of each anchor down the stack and returns the topmost tile, or this
    /// tile when nothing sits on it.
    /// </summary>
    public Tile GetLeafTile() {
        if(objectAnchor != null && objectAnchor.childCount > 0) {
            Tile tile =
             objectAnchor.GetChild(0).GetComponentInChildren<Tile>();
            if(tile != null) {
                return tile.GetLeafTile();
            }
        }
        return this;
    }

    private void SetLayerRecursively(Transform t, int layer) {
        t.gameObject.layer = layer;
        for(int i=0; i<t.childCount; i++) {
            SetLayerRecursively(t.GetChild(i), layer);
        }
    }
}
