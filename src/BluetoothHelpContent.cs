/*
 * One numbered help entry. On the first Update after its text is set, it forces a layout rebuild
 * to measure the paragraph, keeps at least 66 units, and sizes itself to 1275 wide by that height.
 */
using UnityEngine;
using UnityEngine.UI;

public class BluetoothHelpContent : MonoBehaviour
{
		public Text Paragraph;
		public Text NumberText;
		private float _height;

		public BluetoothHelpContent ()
		{
		
		}

		public void Init (string paragraph, int number)
		{
				NumberText.text = number.ToString ();
				Paragraph.text = paragraph;
		}

		public float Height {
				get { return _height; }
		}

		public void Update ()
		{
				// Zero means not yet measured. After the first measurement this returns at once
				// and Height stays fixed.
				if (_height > 0) {
						return;
				}
					
				LayoutRebuilder.ForceRebuildLayoutImmediate (Paragraph.rectTransform);
				_height = Paragraph.GetComponent<RectTransform> ().sizeDelta.y;
				_height = Mathf.Max (66f, _height);

				GetComponent<RectTransform> ().sizeDelta = new Vector2 (1275, _height);
		}
}
