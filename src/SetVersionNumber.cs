using UnityEngine;
using UnityEngine.UI;

public class SetVersionNumber : MonoBehaviour {

	//bottom left version info
	public Text versionText;
	/// <summary>
	/// Fills the label from the application's version string once, at startup.
	/// </summary>
	void Start () {
		versionText.text = Application.version;
	}

}
