/*
 * Shows feedback for a long press: a slider that fades in and out, follows a screen position and
 * changes fill color. Show and Hide only set a target. LateUpdate fades the canvas group toward
 * that target, and NextColor moves the current fill color to the background and advances through
 * the colors array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Selrivia.UI
{
    public class LongpressFeedback : MonoBehaviour
    {
        public Slider slider;
        public RectTransform canvasRect;
        public Color[] colors;
        public Image bgImage;
        public Image fillImage;
        public CanvasGroup canvasGroup;

        private bool showing = false;

        Color colorTransparent = new Color(0, 0, 0, 0);
        RectTransform thisRect;

        int colorIndex = 0;

        void Awake()
        {
            thisRect = GetComponent<RectTransform>();
        }

        void Start()
        {
            // Alpha starts at zero, so the panel begins hidden instead of fading out from full
            // view.
            canvasGroup.alpha = 0f;
            Hide();
        }

        void LateUpdate()
        {
            // The step is four alpha units per second, so a full fade in or out takes 0.25
            // seconds.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, showing ? 1 : 0, Time.deltaTime/0.25f);
        }

        public void Show()
        {
            showing = true;
            // Each Show restarts at the first color with a transparent background.
            colorIndex = 0;
            bgImage.color = colorTransparent;
            fillImage.color = colors[colorIndex];
        }

        public void Hide()
        {
            showing = false;
        }

        public void NextColor()
        {
            bgImage.color = fillImage.color;
            // The index wraps: with 3 colors it goes 0, 1, 2, 0, and the color just left shows
            // behind the new fill.
            colorIndex = (colorIndex+1)%colors.Length;
            fillImage.color = colors[colorIndex];

        }

        public void UpdateSlider(float f)
        {
            slider.value = f;
        }

        public void SetPosition(Vector3 position)
        {
            // The screen point is converted to this canvas's space and then applied as the
            // anchored position.
            Vector2 localPosition = CoordConverter.ScreenPositionToCanvas(
                canvasRect,
                position
            );

            thisRect.anchoredPosition = localPosition;
        }
    }
}
