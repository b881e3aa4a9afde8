/*
 * One mood's meter button in the constellation map. Init colours it by mood, sets the fill to the
 * collected fraction and loads the mood's sprite. The Selected flag drives an eased grow or shrink
 * of the tab and dot in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstellationMeterButton : MonoBehaviour
{
		public Image MeterFill;
		public Image SelectedDot;
		public GameObject SelectedTab;
		public GameObject Ralratec;
		public string id;

		private bool _selected;
		private Mood _mood;
		private float targetTabYScale;
		private float targetDotScale;
		private float delay = 0;

		public void Init (Mood mood, float collectedPerc, int index)
		{
				_mood = mood;
				Color moodColor = MoodColors.GetColor (mood);
				MeterFill.color = moodColor;
				SelectedDot.color = moodColor;

				MeterFill.fillAmount = collectedPerc;

				// The sprite is loaded by mood name from Resources, so each mood needs a matching
				// sprite under UI/ConstellationMeters.
				string resourceName = "UI/ConstellationMeters/" + mood.ToString ();
				Sprite ralratecSprite = Resources.Load<Sprite> (resourceName);
			
				Ralratec.GetComponent<Image> ().sprite = ralratecSprite;
			
				// The mood name doubles as the id the controller uses to find this button.
				id = mood.ToString ();
		}

		public Mood Mood {
				get{ return _mood; }
		}

		public void Update ()
		{
				if (delay > 0) {
						delay -= Time.deltaTime;
						return;
				}

				float currYScale = SelectedTab.transform.localScale.y;
				// Each frame closes 30% of the remaining gap (25% for the dot). A tab growing from
				// 0 reaches 0.3, then 0.51, then 0.657, and so on. The speed of this depends on
				// the frame rate.
				currYScale += (targetTabYScale - currYScale) * 0.3f;
				SelectedTab.transform.localScale = new Vector3 (1, currYScale, 1);

				float currDotScale = SelectedDot.transform.localScale.x;
				currDotScale += (targetDotScale - currDotScale) * 0.25f;
				SelectedDot.transform.localScale = new Vector3 (currDotScale, currDotScale, currDotScale);
		}

		public bool Selected {
				get { return _selected; }
				set {
						// Setting the same value does nothing, so repeated selects do not restart
						// the delay.
						if (_selected == value) {
								return;
						}

						_selected = value;

						if (_selected) {
								targetTabYScale = 1;
								targetDotScale = 1;
								// Selection waits 0.25 s before growing. Deselection shrinks at
								// once.
								delay = 0.25f;
						} else {
								targetTabYScale = 0;
								targetDotScale = 0;
								delay = 0;
						}
				}
		}
}
