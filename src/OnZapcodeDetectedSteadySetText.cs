/*
 * Writes each steady zapcode, in decimal, into the Text component on the same GameObject, and
 * stays subscribed from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnZapcodeDetectedSteadySetText : MonoBehaviour {

	// Use this for initialization
	void Awake ()
	{
		HZViewEventBus.Instance.OnZapcodeDetectedSteady.Subscribe(OnZapcodeDetectedSteady);
	}

	void OnDestroy()
	{
		HZViewEventBus.Instance.OnZapcodeDetectedSteady.Unsubscribe(OnZapcodeDetectedSteady);
	}

	private void OnZapcodeDetectedSteady(ulong zapCode)
	{
		GetComponent<Text>().text = zapCode.ToString();
	}
}
