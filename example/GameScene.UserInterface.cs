using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The UI canvas: the DialogManager (it loads dialogs from Resources/UI/Dialogs and shows
        /// them under its dialog parent once World calls EnsureInitialized), the hint bubbles over
        /// the world, the HUD (its elements come from Resources/UI/HUD), the onboarding text boxes
        /// over everything, a ViewContextInjecter handing the game context to the canvas's views,
        /// and the EventSystem that delivers taps and drags.
        /// </summary>
        static void BuildUserInterface()
        {
            var canvasObject = new GameObject("UICanvas");
            canvasObject.AddComponent<RectTransform>();
            canvasObject.AddComponent<Canvas>();
            canvasObject.AddComponent<UICanvasView>();
            canvasObject.AddComponent<ViewContextInjecter>();
            var dialogManager = canvasObject.AddComponent<DialogManager>();
            Transform canvas = canvasObject.transform;

            SetField(dialogManager, "_dialogParent", UIRect("Dialogs", canvas));
            Object.Instantiate(Resources.Load<GameObject>("UI/HintUIView"), canvas).name = "HintUIView";
            UIRect("HeadsUpDisplay", canvas).gameObject.AddComponent<HeadsUpDisplay>();
            BuildOnboardingManager(canvas);
            // Effects flying over the UI: the experience sparkle ends at the top right.
            UIEffectsContainer effects = UIRect("Effects", canvas).gameObject.AddComponent<UIEffectsContainer>();
            effects.TopRight = UIRect("TopRight", effects.transform, Vector2.one);

            new GameObject("EventSystem").AddComponent<EventSystem>();

            // The Little Dreamer that flies in with a treasure when the treasure dialog is tapped.
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/DeliveryLittleDreamer")).name = "DeliveryLittleDreamer";
        }

        /// <summary>The guide and her two text boxes at the top of the screen; a tap on a box dismisses its line.</summary>
        static void BuildOnboardingManager(Transform canvas)
        {
            var onboarding = UIRect("Onboarding", canvas).gameObject.AddComponent<OnboardingManager>();
            Transform root = onboarding.transform;

            RectTransform guide = UIRect("Guide", root, new Vector2(0f, 1f), new Vector2(250f, 350f), new Vector2(20f, -120f));
            guide.gameObject.AddComponent<Image>().raycastTarget = false;
            RectTransform left = UIRect("LeftTextBox", root, new Vector2(0f, 1f), new Vector2(780f, 300f), new Vector2(280f, -120f));
            RectTransform center = UIRect("CenterTextBox", root, new Vector2(0.5f, 1f), new Vector2(900f, 300f), new Vector2(0f, -120f));

            SetField(onboarding, "_guide", guide.gameObject);
            SetField(onboarding, "_leftTextBox", left.gameObject);
            SetField(onboarding, "_leftText", TextBox(left, onboarding));
            SetField(onboarding, "_centerTextBox", center.gameObject);
            SetField(onboarding, "_centerText", TextBox(center, onboarding));
        }

        static Text TextBox(RectTransform box, OnboardingManager onboarding)
        {
            box.gameObject.AddComponent<Image>();
            box.gameObject.AddComponent<Button>().onClick.AddListener(onboarding.OnTextClick);
            RectTransform label = UIRect("Text", box);
            Text text = label.gameObject.AddComponent<Text>();
            text.raycastTarget = false;
            return text;
        }

        /// <summary>A RectTransform under parent: stretched over it, or of the given size at the anchor (pivot on the anchor).</summary>
        static RectTransform UIRect(string name, Transform parent, Vector2? anchor = null, Vector2 size = default(Vector2), Vector2 position = default(Vector2))
        {
            var rect = new GameObject(name).AddComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.anchorMin = anchor ?? Vector2.zero;
            rect.anchorMax = anchor ?? Vector2.one;
            if (anchor.HasValue) rect.pivot = anchor.Value;
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
            return rect;
        }
    }
}
