/*
 * Drives one mood's treasure meter. Init colours it and slides its container in after a staggered
 * delay, then the fill tweens to the level set by SetFill. Each frame the fill tween is applied to
 * the fill image and its top surface, together with a decaying slosh rotation. The MixyMarvellous
 * mood also cycles its colours, and clicking the button publishes the meter's mood on the event
 * bus.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureMeterController : MonoBehaviour
{
  public Image SelectedBacking;
  public Image Fill;
  public Image FillTop;
  public Image FillBacking;
  public Image CompleteIcon;
  public Image CollectiblesIcon;
  public GameObject Container;
  public GameObject FillContainer;
  public SnappyButton button;

  public Color CollectiblesColor;

  private bool _selected;
  private Mood _mood;

  private float targetFill;

  private BasicTween fillTween;
  private bool hasFilled;

  /// <summary>
  /// Floor of the visible fill; SetFill maps 0..1 onto 0.15..1.
  /// </summary>
  private const float MIN_FILL = 0.15f;

  private float minXScale = 0.4f;
  private float maxXScale = 1f;
  private float minYScale = 0.8f;
  private float maxYScale = 1.2f;
  private float topRange = 110f;

  private const float START_SLOSH_RANGE = 15f;
  private float sloshRange;
  private float sloshSpeed = 0.2f;
  private float sloshAngle;
  /// <summary>
  /// Multiplied into sloshRange each frame. Starting from 15, the range falls below 0.01 after
  /// about 143 frames, and the rotation stops there.
  /// </summary>
  private float sloshFriction = 0.95f;

  private ColorBender mixyColorBend;
  private HueBender mixyHueBend;

  public void Init(Mood mood, int index)
  {
    _mood = mood;

    // The Other mood shows the collectibles icon on a flat backing instead of a coloured fill.
    if (_mood != Mood.Other)
    {
      if (mood == Mood.MixyMarvellous)
      {
        // Only this mood gets a hue bender, and Update only calls DoRainbowFX for it.
        mixyHueBend = new HueBender(MoodColors.GetColor(Mood.ScaredySocks), 0.005f);
      }
      Color color = MoodColors.GetColor(mood);
      Color backingColor = MoodColors.GetColor(mood, 0.75f);
      Color top = MoodColors.GetColor(mood, -0.25f);
      Fill.color = color;
      SelectedBacking.color = color;
      FillTop.color = top;
      FillBacking.color = backingColor;
      CollectiblesIcon.gameObject.SetActive(false);
    }
    else
    {
      Fill.gameObject.SetActive(false);
      FillTop.gameObject.SetActive(false);
      CollectiblesIcon.gameObject.SetActive(true);
      SelectedBacking.color = CollectiblesColor;
      FillBacking.color = CollectiblesColor;
    }

    CompleteIcon.gameObject.SetActive(false);

    Container.transform.localPosition = new Vector3(0, 300f, 0);
    // Index 2 waits 3.2 seconds, so the meters drop in one after another.
    float delay = 3 + 0.1f * index;
    AnimateAnchoredPosition aap = Container.AddComponent<AnimateAnchoredPosition>();
    aap.delay = delay;
    aap.time = 0.35f;
    aap.easeMode = EaseMode.Out;
    aap.easeType = EaseType.Exponential;
    aap.start = new Vector3(0, 300f, 0);
    aap.end = new Vector3(0, 0, 0);
    aap.initializeToStart = true;
    aap.playOnEnable = true;
    aap.doneAction = OnIntroComplete;

    button.id = mood.ToString();
    // Each call to Init adds another click listener.
    button.AddEventListener(SnappyButtonEvent.CLICK, OnClick);
  }

  public void OnEnable()
  {
    sloshRange = START_SLOSH_RANGE;
    fillTween = null;
    UpdateFill(0);
    CompleteIcon.gameObject.SetActive(false);
  }

  private void OnIntroComplete(MonoBehaviour animation)
  {
    // The fill only tweens once the slide-in is done; SetFill calls before that just store the
    // target.
    fillTween = new BasicTween(0, targetFill, 0.5f, Ease.BackEaseOut);
    hasFilled = true;
  }

  public Mood Mood
  {
    get
    {
      return _mood;
    }
  }

  public bool Selected
  {
    get
    {
      return _selected;
    }
    set
    {
      if (_selected == value)
      {
        return;
      }
      _selected = value;
      SelectedBacking.gameObject.SetActive(value);

      if (value)
      {
        // Selecting restarts a smaller slosh of 10 degrees.
        sloshRange = START_SLOSH_RANGE / 1.5f;
      }
    }
  }

  public void SetFill(float value)
  {
    float range = 0.85f;
    // For example, 0.5 gives 0.15 + 0.425 = 0.575.
    targetFill = MIN_FILL + range * value;
    if (hasFilled)
    {
      // Starting from the current fillAmount lets a later change tween from wherever the fill
      // already is.
      fillTween = new BasicTween(Fill.fillAmount, targetFill, 0.5f, Ease.BackEaseOut);
    }
  }

  public void AddFill(float value)
  {
    if (hasFilled)
    {
      fillTween = new BasicTween(0, targetFill, 0.5f, Ease.BackEaseOut);
    }
  }

  public void Update()
  {

    if (fillTween != null)
    {
      // The slosh runs only while a fill tween exists, which OnEnable clears.
      UpdateFill(fillTween.value);
      fillTween.Update();

      float angleMod = Mathf.Sin(sloshAngle) * sloshRange;
      sloshRange *= sloshFriction;
      sloshAngle += sloshSpeed;

      if (sloshRange < 0.01f)
      {
        angleMod = 0;
      }

      FillContainer.transform.localEulerAngles = new Vector3(0, 0, angleMod);
    }

    if (_mood == Mood.MixyMarvellous)
    {
      DoRainbowFX();
    }
  }

  private void DoRainbowFX()
  {
    Color bend = mixyHueBend.Update();
    Fill.color = bend;
    FillTop.color = TintColor(bend, -0.25f);
    FillBacking.color = TintColor(bend, 0.75f);
    SelectedBacking.color = bend;
  }

  private Color TintColor(Color color, float brightness)
  {
    Color outColor = color;
    float r = outColor.r;
    float g = outColor.g;
    float b = outColor.b;

    if (brightness < 0)
    {
      // Negative brightness darkens by scaling, so -0.25 turns 0.8 into 0.6.
      brightness = 1 + brightness;
      r = r * brightness;
      g = g * brightness;
      b = b * brightness;
    }
    else
    {
      // Positive brightness moves toward white: 0.75 turns 0.2 into 0.8 * 0.75 + 0.2 = 0.8. Alpha
      // is left unchanged.
      r = (1 - r) * brightness + r;
      g = (1 - g) * brightness + g;
      b = (1 - b) * brightness + b;
    }



    outColor.r = r;
    outColor.g = g;
    outColor.b = b;

    return outColor;
  }

  void OnClick(string id)
  {
    GameContext.Instance.EventBus.OnTreasureMeterClick.Publish(this.Mood);
  }

  void UpdateFill(float value)
  {
    // The top surface is hidden when empty or full, and the complete icon appears only at exactly
    // 1.
    if (value == 0 || value == 1)
    {
      FillTop.gameObject.SetActive(false);

      if (value == 1)
      {
        CompleteIcon.gameObject.SetActive(true);
      }
    }
    else
    {
      FillTop.gameObject.SetActive(true);
      CompleteIcon.gameObject.SetActive(false);
    }

    Fill.fillAmount = value;
    // With topRange 110, the top sits at -55 when empty, 0 at half and 55 when full.
    float top = -topRange / 2 + (topRange * value);
    FillTop.transform.localPosition = new Vector3(0, top, 0);

    float RScaleRange = maxXScale - minXScale;
    // Width is widest at half (0.4 + 0.6 * 1 = 1) and narrowest at empty or full (0.4). Height
    // shrinks from 1.2 to 0.8 as the fill rises.
    float RScale = minXScale + (RScaleRange * Mathf.Sin(Mathf.PI * value));
    float YScaleRange = maxYScale - minYScale;
    float YScale = maxYScale - (YScaleRange * value);
    FillTop.transform.localScale = new Vector3(RScale, YScale, 0);
  }
}
