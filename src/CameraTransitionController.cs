/*
 * Moves the camera rig up and down between a raised menu height and the game height whenever a
 * panel transition starts. It picks the target from the panel name and eases the motion through an
 * animation curve.
 */
using UnityEngine;

public class CameraTransitionController : ViewBehaviour
{

	[SerializeField]
	private AnimationCurve easeCurve;
	[SerializeField]
	private float cameraMenuStateHeight        = 30;
	[SerializeField]
	private float _menuToGameTransitionTime    = 1;
	[SerializeField]
	private float _gameToMenuTransitionTime    = 0.7f;
	[SerializeField]
	private float _treasurePageantryDelay      = 1f;

	private float _heightFraction              = 1f;

	protected override void Init()
	{
		Move(1f);

		_viewBus.OnPanelTransitionBegan.Subscribe((string _, string targetPanel) =>
		{
			// Cancels any move in progress, so only one MoveTowards coroutine writes the height
			// fraction at a time.
			StopAllCoroutines();

			if (targetPanel == "Game" || targetPanel == "RalratecPanel")
			{
				StartCoroutine(MoveTowards(0f, _menuToGameTransitionTime));
			}
			else if (targetPanel == "LootBoxOpening" || targetPanel == "TreasureRecieved")
			{
				StartCoroutine(MoveTowards(0f, _menuToGameTransitionTime, _treasurePageantryDelay));
			}
			else if (targetPanel != "GlobalPrompt")
			{
				StartCoroutine(MoveTowards(1, _gameToMenuTransitionTime));
			}
		});
	}

	System.Collections.IEnumerator MoveTowards(float target, float speed, float delay = 0)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		while (!Mathf.Approximately(_heightFraction, target))
		{
			// The step is Time.deltaTime / speed, so speed is the number of seconds for a full
			// 0-to-1 sweep. With 0.7, a full return takes about 0.7 s.
			_heightFraction = Mathf.MoveTowards(_heightFraction, target, Time.deltaTime / speed);
			Move(_heightFraction);
			yield return new WaitForEndOfFrame();
		}
	}

	private void Move(float fraction)
	{
		transform.localPosition = Vector3.up * cameraMenuStateHeight * easeCurve.Evaluate(fraction);
	}
}
