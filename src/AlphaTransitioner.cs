using UnityEngine;

namespace HanazukiEncode
{
	/// <summary>
	/// Fades its object's alpha toward lit (1) or unlit (_offAlpha). SetTargetState may be called
	/// every frame; the fade runs at a fixed speed in Update.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class AlphaTransitioner : MonoBehaviour
	{
		[SerializeField]
		private float _offAlpha = 0.25f;
		/// <summary>
		/// Seconds for a full fade between the two states.
		/// </summary>
		[SerializeField]
		private float _transitionTime = 0.15f;

		private CanvasGroup _group;
		private bool _lit;

		void Awake()
		{
			_group = GetComponent<CanvasGroup>();
		}

		public void SetTargetState(bool lit)
		{
			_lit = lit;
		}

		void Update()
		{
			float target = _lit ? 1f : _offAlpha;
			float speed = (1f - _offAlpha) / _transitionTime;
			_group.alpha = Mathf.MoveTowards(_group.alpha, target, speed * Time.deltaTime);
		}
	}
}
