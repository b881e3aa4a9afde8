/*
 * Tile model that keeps a HideSeekTile reference and forwards taps to it, ignoring taps when no
 * tile is set.
 */
using UnityEngine;

public class HideSeekModel : TileModel
{
	protected HideSeekTile _hideSeekTile;
	public HideSeekModel() {}
	public HideSeekModel(Mood mood, IParent parent, HideSeekTile _tile) : base(mood, parent) {
		_hideSeekTile = _tile;
	}

	public HideSeekTile HideSeekTile {
		get { return _hideSeekTile; }
	}

	public void OnTapped() {
		if (_hideSeekTile != null) {
			_hideSeekTile.HandleOnTap();
		}
	}
}
