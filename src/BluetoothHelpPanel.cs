/*
 * Builds and presents a list of nine translated Bluetooth help entries. Init creates one
 * BluetoothHelpContent per string and parks the panel and headline far below view. Update then
 * waits until the entries have measured their heights, stacks them and sizes the panel. After that
 * it slides the headline and panel up to vertically centred targets. Open resets the intro flag so
 * the slide-in replays on the next Update, while the computed layout is kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class BluetoothHelpPanel : MonoBehaviour
{
		public RectTransform ContentContainer;
		public RectTransform PanelRectTransform;
		public GameObject BluetoothHelpContentPrefab;
		public RectTransform HeadlineRectTransform;

		private const float CONTENT_BUFFER = 80f;

		private List<string> helpList;
		private List<BluetoothHelpContent> helpContentList;
		private bool hasPositionedContent = false;

		private bool _hasOpened;
		private float targetHeadlineY = 0;
		private float targetPanelY = 0;

		public BluetoothHelpPanel ()
		{
		
		}

		public void Init ()
		{
				_hasOpened = false;
				helpList = new List<string> ();
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_1"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_2"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_3"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_4"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_5"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_6"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_7"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_8"));
				helpList.Add (Translator.Instance.GetCopy ("bluetooth_help_9"));

				helpContentList = new List<BluetoothHelpContent> ();
				// Entries are numbered from 1 in list order. They all start at the container
				// origin until PositionContent stacks them.
				for (int i = 0; i < helpList.Count; i++) {
						GameObject helpContentObj = Instantiate (BluetoothHelpContentPrefab);
						helpContentObj.transform.SetParent (ContentContainer);
						helpContentObj.transform.localScale = new Vector3 (1, 1, 1);
						helpContentObj.transform.localPosition = new Vector3 (0, 0, 0);

						BluetoothHelpContent helpContent = helpContentObj.GetComponent<BluetoothHelpContent> ();
						helpContent.Init (helpList [i], i + 1);
						helpContentList.Add (helpContent);
				}

				PanelRectTransform.anchoredPosition = new Vector2 (0, -2000);
				HeadlineRectTransform.anchoredPosition = new Vector2 (0, -2000);
		}

		public void Update ()
		{
				// Runs every frame until PositionContent succeeds. The null check holds it off
				// until Init has built the list.
				if (!hasPositionedContent && helpContentList != null) {
						PositionContent ();
				} 

				if (hasPositionedContent && !_hasOpened) 
				{
						// Each element starts 1000 units below its target and eases up over 0.75
						// s. The panel has a 0.2 s delay against the headline's 0.1 s, so it
						// follows just after.
						AnimationExtensions.AnimateUIPositionTo (HeadlineRectTransform.gameObject, new Vector2 (0, -targetHeadlineY), 0.75f, EaseMode.Out, EaseType.Exponential, new Vector2 (0, -targetHeadlineY -1000), 0.1f);
						AnimationExtensions.AnimateAlphaTo (HeadlineRectTransform.gameObject, 1, 0.01f, EaseMode.Out, EaseType.Exponential, 0, 0.1f);

						AnimationExtensions.AnimateUIPositionTo (PanelRectTransform.gameObject, new Vector2 (0, -targetPanelY), 0.75f, EaseMode.Out, EaseType.Exponential, new Vector2 (0, -targetPanelY - 1000), 0.2f);
						AnimationExtensions.AnimateAlphaTo (PanelRectTransform.gameObject, 1, 0.01f, EaseMode.Out, EaseType.Exponential, 0, 0.2f);

						_hasOpened = true;
				}
		}

		public void Open ()
		{
				PanelRectTransform.anchoredPosition = new Vector2 (0, -3000);
				HeadlineRectTransform.anchoredPosition = new Vector2 (0, -3000);

				gameObject.SetActive (true);

				_hasOpened = false;
		}

		public void Close ()
		{

				gameObject.SetActive (false);
			
				_hasOpened = false;
		}

		private void PositionContent ()
		{
				// Only the first entry's Height is checked as the sign that measurement has
				// happened. While it is zero, nothing is placed.
				if (helpContentList [0].Height == 0) {
						return;
				}

				float posY = 0;
				float paddingY = 30;

				for (int i = 0; i < helpContentList.Count; i++) {
						helpContentList [i].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -posY);
						posY += helpContentList [i].Height + paddingY;
				}
				// Entries stack downward with 30 units between them, and the last gap is removed.
				// For example, heights 66 and 100 give positions 0 and -96 and a content height of
				// 196.
				posY -= paddingY;

				ContentContainer.sizeDelta = new Vector2 (ContentContainer.sizeDelta.x, posY);
				ContentContainer.anchoredPosition = new Vector2 (0, -CONTENT_BUFFER);
				
				// The panel gets CONTENT_BUFFER above and below the content, so 196 units of
				// content give a 356-tall panel.
				PanelRectTransform.sizeDelta = new Vector2 (PanelRectTransform.sizeDelta.x, ContentContainer.sizeDelta.y + CONTENT_BUFFER * 2);

				float totalContentHeight = 185 + PanelRectTransform.sizeDelta.y;

				float parentHeight = GetComponent<RectTransform> ().rect.height;
			
				// 185 is the offset from headline to panel, and both targets are applied as
				// negative Y. With a 1536-tall parent and a 356 panel, the 541-unit block is
				// centred: the headline goes at 497.5 and the panel at 682.5.
				targetHeadlineY = (parentHeight - totalContentHeight) / 2;
				targetPanelY = targetHeadlineY + 185;

				hasPositionedContent = true;
		}
}
