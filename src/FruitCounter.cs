/*
 * One mood's row in the fruit callout. SetColor binds the row to a mood, tints the text and loads
 * that mood's fruit mesh and material into the icon. It also subscribes to plant fruit events, so
 * the ready marker follows whether that mood's garden has fruit to pick.
 */
using UnityEngine;
using UnityEngine.UI;

public class FruitCounter : MonoBehaviour
{
	[SerializeField] private Text			_text;
	[SerializeField] private FruitIcon 		_fruitIcon;
	[SerializeField] private Decorations 	_decorationMap;
	[SerializeField] private MoodMaterialMap _fruitMaterialMap;
	[SerializeField] private GameObject		_fruitReady;

	
	private Mood _mood;

	public void SetColor(MoodColorPair moodColor)
	{
		_text.color = moodColor.color;

		_mood = moodColor.mood;

		Material foodMat;
		// If no material is found, the icon is left as it was.
		if(_fruitMaterialMap.TryGetMaterial(_mood, 1, out foodMat))
		{
			_fruitIcon.SetMeshAndMaterial(_decorationMap.GetFruitmodel(_mood).GetComponent<MeshFilter>().sharedMesh, foodMat);
		}
		_fruitReady.gameObject.SetActive(false);

		UpdateCount();
		UpdateFruitReady();
		
		GameContext.Instance.EventBus.OnFruitRemovedFromPlant.Subscribe  ((plant => { UpdateFruitReady(); }));
		GameContext.Instance.EventBus.OnPlantGrewFruit.Subscribe		 ((plant, fruit) => { UpdateFruitReady(); });
	}

	public void UpdateFruitReady()
	{
		var garden = GameContext.Instance.WorldModel.GetMoodGarden(_mood);
		// The marker shows while the garden reports at least one ready fruit.
		_fruitReady.gameObject.SetActive((garden.GetReadyFruit() > 0 ));
	}

	public void UpdateCount()
	{
		var count = GameContext.Instance.WorldModel.FruitInventory.FruitCount(_mood);
		_text.text = count.ToString();
	}

	public void JumpToMood()
	{
		MoodGardenModel garden;
		// Focuses the camera on the tree of this mood's garden.
		var found = GameContext.Instance.WorldModel.TryGetMoodGarden(_mood, out garden);
		CameraManager.Instance.ZoomIn(garden.GetTree(), false);
	}
}
