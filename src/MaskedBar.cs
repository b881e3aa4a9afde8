/*
 * Shows a fill bar that eases toward a target progress and is hidden or shown through its
 * CanvasGroup alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MaskedBar : MonoBehaviour
{
	float _velocity;
	float _target;
	CanvasGroup _canvasGroup;

	// Wiring
	[SerializeField] Image _barFill;

	void EnsureInitialized()
	{
		if (_canvasGroup == null)
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}
	}

	public void SetProgress(float progress)
	{
		// Values outside 0 to 1 are clamped before they become the target.
		_target = Mathf.Clamp01(progress);
	}

	private void Update()
	{
		// Each frame, the fill moves smoothly toward the target over about 0.1 seconds.
		_barFill.fillAmount = Mathf.SmoothDamp(_barFill.fillAmount, _target, ref _velocity, 0.10f);
	}

	public void OnShow()
	{
		EnsureInitialized();
		_canvasGroup.alpha = 1;
	}

	public void OnHide()
	{
		EnsureInitialized();
		_canvasGroup.alpha = 0;
	}
}
