/*
 * A collectible gem whose mesh spins every frame. It can fly to a world position with a back-ease,
 * or scale toward a target using a supplied ease function. When it is tapped, it publishes a
 * gem-collected event, hides its mesh, spawns a pickup effect and saves a world backup. Half a
 * second later it updates the items tray and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;

public class GemToken : MonoBehaviour 
{
    [SerializeField]
    private GameObject _effectPrefab;

	[SerializeField]
	private Transform _mesh;

	[SerializeField]
	private Collider _collider;
	
	[SerializeField]
	private float _rotateRate;

    [SerializeField]
    private float _timeToTarget;

    private Action _onComplete;

	private Vector3 _start;
	private Vector3 _end;

    private float _startTime;
    private float _percent;

    private bool _move;

	void Update()
	{
		if(this.gameObject.activeInHierarchy)
		{
			if(_move)
                MoveToTarget();

			RotateMesh();
		}
	}
	
	public void ShowMesh(bool value)
	{
		_mesh.gameObject.SetActive(value);
		_collider.enabled = value;

        if (!value)
        {
            // The effect is spawned only when hiding, and it is parented to the gem at its centre.
            var effect = GameObject.Instantiate(_effectPrefab);
            effect.transform.SetParent(this.transform, false);
            effect.transform.localPosition = Vector3.zero;
        }
	}

	public void MoveTo(Vector3 position, Action onComplete = null)
	{
        _onComplete = onComplete;
        _move = true;
        _percent = 0;
        _startTime = Time.realtimeSinceStartup;
        _start = transform.position;
		// _end holds the displacement, not the target, so that MoveToTarget can add a scaled
		// fraction of it to _start.
		_end = position - _start;
	}

	public void Scale(Vector3 target, float time, EaseFuntion ease){
		StartCoroutine (AnimationScale (time, target, ease));
	}

    public void OnTapped()
    {
    	GameContext.Instance.ViewBus.OnGemCollectedInWorldSpace.PublishIfValid(this.transform);

		ShowMesh(false);

		// Runs after the delay, so the tray change and Destroy come after the save below.
		WaitFor.Wait(0.5f, () => {
			if (SelectableController.Instance.Is<RalratecActor>()) {
				ItemsTray.Instance.ShowInTray(ItemsTray.Item.FRUIT);
			} 
			else {
				ItemsTray.Instance.SetMode(HeadsUpDisplay.Mode.Game);
			}

			Destroy(this.gameObject);
		});

        SaveController.SaveWorldBackup();
    }

	IEnumerator AnimationScale(float timeFrame, Vector3 target, EaseFuntion ease){
		Vector3 start = this.transform.localScale;
		Vector3 end = (target - start);
		float percent = 0;
		float time = 0;

		while(percent < 1){
			// Time grows by deltaTime after the sample, so the first frame uses 0; the loop ends
			// after the frame on which percent clamps to 1.
			percent = time / timeFrame;
			
			if(percent > 1){
				percent = 1;
			}

			float value = ease(percent, 0, 1, 1);
			transform.localScale = start + (end * value);
			time += Time.deltaTime;

			yield return null;
		}
	}

    private void MoveToTarget()
    {
        // Real elapsed time over _timeToTarget; for example, with 2 seconds to target and 1 second
        // passed, this is 0.5.
        _percent = (Time.realtimeSinceStartup - _startTime) / _timeToTarget;

        if (_percent > 1)
        {
            _percent = 1;
            // Clearing _move makes this the last frame: the final position is set once, and the
            // callback below fires only once.
            _move = false;
        }

        transform.position = _start + (_end * Ease.BackEaseOut(_percent, 0, 1, 1));

        if (!_move && _onComplete != null)
        {
            _onComplete();
        }
    }

	private void RotateMesh()
	{
		_mesh.transform.Rotate(0, Time.deltaTime * _rotateRate, 0, Space.Self);
	}
}
