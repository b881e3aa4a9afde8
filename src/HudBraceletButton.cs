/*
 * Shows the connected icon whenever the bracelet manager is in the Connected state, polling every
 * frame and toggling only on change.
 */
using UnityEngine;

public class HudBraceletButton : MonoBehaviour {
	public GameObject connectedIcon;

	bool connectionStatus;

	public void Start()
	{
		connectionStatus = (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected);

		connectedIcon.SetActive (connectionStatus);
	}

	void Update ()
	{
		// Start sets the initial state, so SetActive is called only when the connection state
		// flips.
		if (connectionStatus != (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected))
		{
			connectionStatus = (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected);

			connectedIcon.SetActive (connectionStatus);
		}
	}
}
