/*
 * Lays out scannable items as a horizontally scrolling grid of two-row columns, plushes first and
 * then collectibles from a fresh column, and scrolls between the two groups. Init builds the grid
 * once and wires the tab buttons. Open and Close set the target for the outer container and turn
 * raycasts on or off for the child Images. Update eases the outer container toward that target
 * each frame and drives any scroll tween that the tabs or Close started. Drags are forwarded to
 * the ScrollRect and timed, so a quick drag past the left end hands control back to
 * ConstellationPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ConstellationCollectiblesPanel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	public GameObject CollectiblePrefab;
	public RectTransform Container;
	public RectTransform CollectiblesContainer;
	public RectTransform ScreenWidthRectTrans;
	public CollectiblesUIController			UI;
	public RectTransform ScrollViewRect;
	public UnityEngine.UI.ScrollRect ScrollRect;
	public ConstellationPanel ConstellationPanel;

	const float ROW_HEIGHT = 475;
	const float COLUMN_WIDTH = 375;
	const float BLEED_WIDTH = 112;
	const float BLEED_TOP = 20;
	const float SCROLL_VIEW_HEIGHT = 930;

	int rowCount = 0;
	int columnCount = 0;
	float collectiblesX = 0;
	float lastItemXPos = 0;

	float targetContainerX = 0;

	BasicTween scrollTween = null;
	const float CLOSE_STANDARD = 500;

	float dragTime = 0;
	bool isDragging = false;

	/// <summary>
	/// Must run before the tabs are used, because GotoCollectibles clamps against collectiblesX and
	/// the container width set here.
	/// </summary>
	public void Init() {

		BuildScannableItems(ScanningManager.Instance.Plushes);
		// Collectibles always start in a new column, even when the last plush column is half full.
		// For example, three plushes fill column 0 and put one item in column 1, so collectibles
		// begin at column 2, x = 112 + 375 * 2 = 862.
		columnCount ++;
		rowCount = 0;
		// The x of the first collectible column, used later as the scroll offset that brings that
		// column to the left edge.
		collectiblesX = (BLEED_WIDTH + COLUMN_WIDTH * columnCount);
		BuildScannableItems(ScanningManager.Instance.Collectibles);
		// Width comes from the last placed item plus one column and the right bleed.
		CollectiblesContainer.sizeDelta = new Vector2(
			lastItemXPos + COLUMN_WIDTH + BLEED_WIDTH,
			CollectiblesContainer.sizeDelta.y
		);

		UI.Init();
		UI.PlushiesButton.GetComponent<SnappyButton>().AddEventListener("click", OnPlushiesClick);
		UI.CollectiblesButton.GetComponent<SnappyButton>().AddEventListener("click", OnCollectiblesClick);

		// The panel starts closed, so its images ignore pointer input until Open.
		SetMouseEnabled(false);
	}

	/// <summary>
	/// Only active child Images are found, since GetComponentsInChildren is called without
	/// includeInactive.
	/// </summary>
	void SetMouseEnabled(bool enabled) {
		Image[] images = this.gameObject.GetComponentsInChildren<Image>();
		foreach (Image image in images) {
			image.raycastTarget = enabled;
		}
	}

	/// <summary>
	/// Fills row 0 and then row 1 of the current column before moving to the next column. Entries
	/// that are not ScannableSprite take no slot. The method reads and updates the shared
	/// columnCount, rowCount and lastItemXPos, so a second call continues where the first left off.
	/// </summary>
	void BuildScannableItems(List<Scannable> scannableList){
		for (int i = 0; i < scannableList.Count; i++) {

			Scannable scannable = scannableList[i];

			var collectibleObject = Instantiate (CollectiblePrefab);
			ConstellationCollectible newCollectible = collectibleObject.GetComponent<ConstellationCollectible> ();
			
			bool collected = ScanningManager.Instance.HasBeenCollected ( scannable.scanCode );

			ScannableSprite scannableSprite = scannable as ScannableSprite;
			if(scannableSprite == null) {
				continue;
			}
			newCollectible.Init(scannableSprite.image, scannable.description, collected);
			collectibleObject.transform.SetParent(CollectiblesContainer);
			float x = columnCount * COLUMN_WIDTH + BLEED_WIDTH;
			// Rows go downward, so row 1 sits at y = -475 - 20 = -495.
			float y = -1 * rowCount * ROW_HEIGHT - BLEED_TOP;
			// Zeroing localPosition resets z after reparenting, because anchoredPosition below
			// only sets x and y.
			collectibleObject.transform.localPosition = Vector3.zero;
			collectibleObject.GetComponent<RectTransform>().anchoredPosition =  new Vector2( x, y);
			collectibleObject.transform.localScale = new Vector3(1, 1, 1);
			rowCount ++;
			if(rowCount == 2){   
				columnCount ++;
				rowCount = 0;
			}

			lastItemXPos = x;
		}
	}

	void GotoCollectibles() {
		// Keeps the scroll from passing the container's right edge. With a 2000-wide container in
		// a 1000-wide panel, maxXPos is 1000, so a collectiblesX of 1237 scrolls only to -1000.
		float maxXPos = CollectiblesContainer.sizeDelta.x - ScreenWidth;
		float min = Mathf.Min(maxXPos, collectiblesX);
		scrollTween = new BasicTween( CollectiblesContainer.anchoredPosition.x, -min, 0.5f, Ease.QuartEaseInOut, 0);
	}
	
	void GotoPlushies() {
		scrollTween = new BasicTween( CollectiblesContainer.anchoredPosition.x, 0, 0.5f, Ease.QuartEaseInOut, 0);
	}

	void OnPlushiesClick(string param) {
		UI.PlushiesButton.Selected = true;
		UI.CollectiblesButton.Selected = false;
		GotoPlushies();
	}

	void OnCollectiblesClick(string param) {
		UI.PlushiesButton.Selected = false;
		UI.CollectiblesButton.Selected = true;
		GotoCollectibles();
	}

	public void OnEnable() {
	}

	/// <summary>
	/// Width of this panel's RectTransform, not of the device screen.
	/// </summary>
	float ScreenWidth {
		get {
			RectTransform trans = GetComponent<RectTransform>();
			return trans.rect.width;
		}
	}

	public void Open() {
		targetContainerX = 0;
		SetMouseEnabled(true);
		UI.Show();
	}

	float CloseX {
		get {
			return 0f;
		}
	}

	public void Close() {
		targetContainerX = CloseX;
		UI.Hide();
		SetMouseEnabled(false);
		// Closing also snaps the tabs back to plushes and scrolls to x = 0.
		ScrollToBeginning();
	}

	void ScrollToBeginning() {
		UI.PlushiesButton.Selected = true;
		UI.CollectiblesButton.Selected = false;
		scrollTween = new BasicTween( CollectiblesContainer.anchoredPosition.x, 0, 0.25f, Ease.ExpoEaseOut, 0);
	}

	public void Update() {
		// Calculate position of container
		float cX = Container.transform.localPosition.x;
		// Covers 20% of the remaining distance each frame, so the motion slows as it nears the
		// target. Going from 100 toward 0 gives 80, then 64, then 51.2.
		cX += (targetContainerX - cX) * 0.2f;
		Container.anchoredPosition = new Vector2(cX, 0.0f);

		if( scrollTween != null ) {
			scrollTween.Update();
			// While a tween runs it overrides the ScrollRect's x every frame and pins y to 0.
			CollectiblesContainer.anchoredPosition = new Vector2(scrollTween.value , 0);
			// Dropping the finished tween stops the override, so drags move the content freely
			// again.
			if(scrollTween.IsComplete ){
				scrollTween = null;
			}
		}

		if (isDragging) {
			dragTime += Time.deltaTime;
		}
	}

	public void OnEndDrag(PointerEventData data) {
		// A quick swipe that leaves the normalized x below 0, meaning overscroll past the left
		// end, tells ConstellationPanel to leave the collectibles.
		if (DidUserSwipe ()) {
			if (ScrollRect.normalizedPosition.x < 0) {
				ConstellationPanel.OnSwipedAwayFromCollectibles();
			}
		}
		ScrollRect.OnEndDrag (data);
		isDragging = false;
	}

	/// <summary>
	/// Counts as a swipe only when the scroll moved more than 5% of its range in under 0.15 s of
	/// drag time. For example, moving from 0.02 to -0.04 (diff 0.06) in 0.1 s qualifies.
	/// </summary>
	bool DidUserSwipe() {
		float currentScroll = ScrollRect.normalizedPosition.x;
		float diff = Mathf.Abs(startScroll - currentScroll);
		if (diff > 0.05f && dragTime < 0.15f) {
			return true;
		}
		return false;
	}
	
	private float startScroll;

	public void OnBeginDrag(PointerEventData data) {
		startScroll = ScrollRect.normalizedPosition.x;
		// dragTime is then accumulated in Update while isDragging stays true.
		dragTime = 0;
		ScrollRect.OnBeginDrag (data);
		isDragging = true;
	}

	public void OnDrag(PointerEventData data) {
		ScrollRect.OnDrag (data);
	}
}
