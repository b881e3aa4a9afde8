/*
 * Shows the bracelet connection state on screen by polling BraceletManager every frame. Scanning
 * and initializing show a searching message with three dots blinking in sequence. Connecting and
 * subscribing show all three dots, and connected shows the success view and opens the continue
 * button. Any other state shows the no-Bluetooth message.
 */
using UnityEngine;
using HanazukiEncode;

public class ConnectBraceletBluetoothPanel : MonoBehaviour
{
	[SerializeField]
	private AlphaTransitioner[] _dots;
	[SerializeField]
	private GameObject _searching;
	[SerializeField]
	private GameObject _connecting;
	[SerializeField]
	private GameObject _connected;
	[SerializeField]
	private GameObject _noBluetooth;
	[SerializeField]
	private SlidePanel _continueButton;

	private const float _cycleTotal = 2f;
	private const float _increment = 0.2f;
	private float _cycle;
	private ScanningDialog _dialog;

	public void Init (ScanningDialog dialog)
	{
		_dialog = dialog;
		_continueButton.ForceClose ();
	}

	public void Update ()
	{
		switch (BraceletManager.Instance.CurrentState) {
		case BraceletManager.State.Initializing:
		case BraceletManager.State.Scanning:
			// _cycle loops from 0 to 2 seconds and drives the dot sequence.
			_cycle = (_cycle + Time.deltaTime) % _cycleTotal;
			// Each dot is lit for 0.6 s from its offset: dot 0 from 0.2 to 0.8, dot 1 from 0.4 to
			// 1.0, and dot 2 from 0.6 to 1.2. All dots then stay dark until the cycle wraps. At
			// 0.5 s the first two dots are lit and the third is not.
			SetDot (_dots [0], _increment);
			SetDot (_dots [1], _cycleTotal * 0.2f);
			SetDot (_dots [2], _cycleTotal * 0.3f);
			_searching.SetActive (true);
			_connecting.SetActive (false);
			_connected.SetActive (false);
			_noBluetooth.SetActive (false);
			_continueButton.Close ();
			break;

		case BraceletManager.State.Connecting:
		case BraceletManager.State.Subscribing:
			_dots [0].SetTargetState (true);
			_dots [1].SetTargetState (true);
			_dots [2].SetTargetState (true);
			_searching.SetActive (false);
			_connecting.SetActive (true);
			_connected.SetActive (false);
			_noBluetooth.SetActive (false);
			_continueButton.Close ();
			break;

		case BraceletManager.State.Connected:
			_dots [0].SetTargetState (false);
			_dots [1].SetTargetState (false);
			_dots [2].SetTargetState (false);
			_searching.SetActive (false);
			_connecting.SetActive (false);
			_connected.SetActive (true);
			_noBluetooth.SetActive (false);
			_continueButton.Open ();
			break;

		default:
			_dots [0].SetTargetState (false);
			_dots [1].SetTargetState (false);
			_dots [2].SetTargetState (false);
			_searching.SetActive (false);
			_connecting.SetActive (false);
			_connected.SetActive (false);
			_noBluetooth.SetActive (true);
			_continueButton.Close ();
			break;
		}
	}

	public void Open ()
	{
		// The continue button is force-closed before it is activated. Update opens it only in the
		// Connected state.
		_continueButton.ForceClose ();
		gameObject.SetActive (true);
		_continueButton.gameObject.SetActive (true);
	}

	public void Close ()
	{
		_continueButton.ForceClose ();
		gameObject.SetActive (false);
		_continueButton.gameObject.SetActive (false);
	}

	private void SetDot (AlphaTransitioner dot, float offset)
	{
		// Both bounds are strict, so a dot is off exactly at its offset and exactly at its end.
		dot.SetTargetState (_cycle > offset && _cycle < (offset + _cycleTotal * 0.3f));
	}
}
