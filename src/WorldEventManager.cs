/*
 * Turns focus events into camera moves: a focused mood or a tapped tile becomes
 * CameraDollyInstructions published on the view bus, and panel changes update a game-view flag.
 * Tree targets pick their zoom in order of precedence: a big bad targeting the tree's garden, then
 * level above 2, then level above 1, otherwise the default zoom. Ground and goo puddle taps use a
 * rotation built from the tile's up direction. Other tiles use their own rotation, and a null tap
 * publishes a null rotation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class WorldEventManager : ViewBehaviour {
	/// <summary>
	/// True only while the last requested panel was "Game".
	/// </summary>
	bool GameViewIsActive;

	public float panToTreeDuration = 1.3f;
	/// <summary>
	/// Keeps values saved under the old field name.
	/// </summary>
	[FormerlySerializedAs("panToTappedTileDuration")]
	public float panAndZoomInDuration = 0.5f;
	public float zoomOutDuration = 0.5f;

	protected override void Init() {
		_viewBus.OnChangePanel.Subscribe ( new System.Action<string, bool>( OnChangePanel ) );
		_eventBus.OnMoodFocused.Subscribe(new System.Action<Mood>(PanToTreeFromTreasurePageantry));
		_viewBus.OnFocusTile.Subscribe ( new System.Action<Tile>( PanToTappedTile ) );
	}

	void PanToTreeFromTreasurePageantry(Mood mood)
	{
		StartCoroutine(PanToTreeAfterDelay(mood));
	}

	/// <summary>
	/// StartCoroutine runs up to the first yield at once, so the pan happens during this call.
	/// </summary>
	IEnumerator PanToTreeAfterDelay(Mood mood)
	{
		PanToTree(mood);
		yield break;
	}
		
	void PanToTree(Mood mood) {
        
		TreeTile treeTile;
		TreeModel treeModel = null;

		// If several trees share the mood, the last one in GroundTiles order is used.
		foreach ( var groundTile in _worldModel.GroundTiles )
		{
			if (groundTile.Child is TreeModel && groundTile.Child.Mood == mood)
			{
				treeModel = groundTile.Child as TreeModel;
			}
		}

		if ( _viewMapping.TryGetTileView ( treeModel, out treeTile ) )
		{
			// The big bad zoom wins regardless of level, so a level 3 tree with a big bad still
			// gets BIGBAD_ZOOMEDIN.
			if (_worldModel.BigBads.Find((BigBadModel bb) => { return bb.TargetMoodGarden.Tree == treeTile.TileModel;}) != null)
			{
				var instructions = new CameraDollyInstructions(treeTile.transform.rotation, panToTreeDuration, CameraZoomType.BIGBAD_ZOOMEDIN, true);
				_viewBus.OnDollyZoom.Publish ( instructions );
			}
			else if (treeModel.Level > 2)
			{
				var instructions = new CameraDollyInstructions(treeTile.transform.rotation, panToTreeDuration, CameraZoomType.LARGETREE_ZOOMEDIN, true);
				_viewBus.OnDollyZoom.Publish(instructions);
			}
			else if (treeModel.Level > 1)
			{
				var instructions = new CameraDollyInstructions(treeTile.transform.rotation, panToTreeDuration, CameraZoomType.MEDTREE_ZOOMEDIN, true);
				_viewBus.OnDollyZoom.Publish(instructions);
			}
			else
			{
				var instructions = new CameraDollyInstructions(treeTile.transform.rotation, panToTreeDuration, CameraZoomType.DEFAULT_ZOOMEDIN, true);
				_viewBus.OnDollyZoom.Publish(instructions);
			}
		}
	}

    void PanToTappedTile(Tile target) {
        if ( target != null )
        {
			if (target is GroundTile || target is GooPuddleTile)
			{
				// Looks along the tile's up with this object's forward as up, then applies a fixed
				// 90-degree offset on each axis.
				Quaternion targetRotationOffset = Quaternion.LookRotation(target.transform.up, this.transform.forward) * Quaternion.Euler(90f, 90f, 90f);
				var instructions = new CameraDollyInstructions(targetRotationOffset, panAndZoomInDuration, CameraZoomType.DEFAULT_ZOOMEDIN, true);
				_viewBus.OnDollyZoom.Publish(instructions);
			}
			else if (target is TreeTile)
			{
				TreeTile targetTreeTile = ( TreeTile )target;

				if (_worldModel.BigBads.Find((BigBadModel bb) => { return bb.TargetMoodGarden.Tree == targetTreeTile.TileModel; }) != null)
				{
					// Tapped trees use the tree pan duration, not panAndZoomInDuration.
					var instructions = new CameraDollyInstructions(targetTreeTile.transform.rotation, panToTreeDuration, CameraZoomType.BIGBAD_ZOOMEDIN, true);
					_viewBus.OnDollyZoom.Publish(instructions);
				}
				else
				{
					var treeModel = (TreeModel)targetTreeTile.TileModel;
					if (treeModel.Level > 2)
					{
						var instructions = new CameraDollyInstructions(targetTreeTile.transform.rotation, panToTreeDuration, CameraZoomType.LARGETREE_ZOOMEDIN, true);
						_viewBus.OnDollyZoom.Publish(instructions);
					}
					else if (treeModel.Level > 1)
					{
						var instructions = new CameraDollyInstructions(targetTreeTile.transform.rotation, panToTreeDuration, CameraZoomType.MEDTREE_ZOOMEDIN, true);
						_viewBus.OnDollyZoom.Publish(instructions);
					}
					else
					{
						var instructions = new CameraDollyInstructions(targetTreeTile.transform.rotation, panToTreeDuration, CameraZoomType.DEFAULT_ZOOMEDIN, true);
						_viewBus.OnDollyZoom.Publish(instructions);
					}
				}
			}
			else
			{
				Quaternion targetRotation = target.transform.rotation;
				var instructions = new CameraDollyInstructions(targetRotation, panAndZoomInDuration, CameraZoomType.DEFAULT_ZOOMEDIN, true);
                  _viewBus.OnDollyZoom.Publish(instructions);
			}
        }
        else
        {
			// With no target, the zoom carries no rotation.
			_viewBus.OnDollyZoom.Publish(new CameraDollyInstructions(null, panAndZoomInDuration, CameraZoomType.DEFAULT_ZOOMEDIN, true));
        }
    }

	void OnChangePanel ( string targetPanel, bool dismiss ) {
		if (targetPanel == "Game") 
		{
			GameViewIsActive = true;
		}
		else 
		{
			GameViewIsActive = false;
		}
	}
}
