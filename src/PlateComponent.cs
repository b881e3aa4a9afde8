/*
 * Fills a container with one FruitUI per AddFruit call and shows or hides the plate with an
 * optional transition. Init must run first; it sets the inventory and the list that tracks spawned
 * items. Exit plays the out transition, waits OutDuration, then destroys the items and deactivates
 * the plate.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlateComponent : MonoBehaviour
{
	[SerializeField]
	private FruitUI _fruitPrefab;
	[SerializeField]
	private GameObject _itemContainer;
	[SerializeField]
	private PanelTransitionBase _transition;

	private FruitInventoryModel _fruitInventory;
	private List<GameObject> _objects;

	public void Init(FruitInventoryModel fruit)
	{
		_fruitInventory = fruit;
		_objects = new List<GameObject>();
	}

	public void Clearlist()
	{
		if (_objects == null)
		{
			return;
		}

		for (int i = 0; i < _objects.Count; i++)
		{
			// DestroyImmediate removes each object within this call rather than at the end of the
			// frame.
			DestroyImmediate(_objects[i]);
		}

		_objects.Clear();
	}

	public void AddFruit(Mood mood)
	{
		if (_fruitInventory == null)
		{
			Debug.LogWarning("Warning: Fruit inventory is null");
			return;
		}
		FruitUI tempFruit = Instantiate(_fruitPrefab);
		tempFruit.transform.SetParent(_itemContainer.transform, false);
		FruitModel fruit = _fruitInventory.FruitFromMood(mood);
		// A mood with no inventory entry still gets a fruit, built with a null second argument.
		if (fruit == null)
			fruit = new FruitModel(mood, null);
		tempFruit.Setup(fruit);
		_objects.Add(tempFruit.gameObject);
	}

	public void Enter()
	{
		gameObject.SetActive(true);

		if (_transition != null)
		{
			_transition.PlayIn();
		}
	}

	public void Exit()
	{
		if (_transition != null)
		{
			_transition.PlayOut();
			// OutDuration includes outDelay, so a 0.2 delay plus a 0.5 duration waits 0.7 seconds
			// before clearing.
			WaitFor.Wait(_transition.OutDuration, () =>
			{
				Clearlist();
				gameObject.SetActive(false);
			});
		}
		else
		{
			Clearlist();
			gameObject.SetActive(false);
		}
	}
}
