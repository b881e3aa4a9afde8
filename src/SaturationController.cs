using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class SaturationController : ViewBehaviour
{
    [SerializeField]
    private ColorCorrectionCurves colorCorrectionCurves;
    [SerializeField]
    private CanvasGroup tinter;
    [SerializeField, Range(0,1)]
    private float lowSaturation = 0.3f;
    [SerializeField, Range(0,1)]
    private float normalSaturation = 1.0f;
    [SerializeField, Range(0,5)]
    private float desaturationSpeed = 1.0f;
    [SerializeField, Range(0,5)]
    private float returnToNormalSpeed = 0.3f;
    [SerializeField]
    private bool useTint = true;
    private bool _desaturate;
    protected override void Init()
    {
        // The two bus events only toggle the flag, and Update does the fading.
        _viewBus.OnEnableBigBadAmbience.Subscribe(() => _desaturate = true);
        _viewBus.OnDisableBigBadAmbience.Subscribe(() => _desaturate = false);
    }
    /// <summary>
    /// Every frame moves one value toward its goal at a fixed rate. With useTint, the value is the
    /// tint overlay's alpha, which heads for 1 while the big-bad ambience is on and for 0 when it
    /// is off. Without useTint, the value is the colour-correction saturation, which moves between
    /// lowSaturation and normalSaturation.
    /// </summary>
    void Update()
    {
        if(useTint)
        {
           if(_desaturate)
           {
               // The step per frame is speed × deltaTime; at a speed of 1, the alpha goes from 0
               // to 1 in about 1 second.
               tinter.alpha = Mathf.MoveTowards(tinter.alpha, 1, Time.deltaTime * desaturationSpeed);
           } 
           else 
           {
               // At the default return speed of 0.3, a full fade back takes about 3.3 seconds.
               tinter.alpha = Mathf.MoveTowards(tinter.alpha, 0, Time.deltaTime *  returnToNormalSpeed);
           }
        } 
        else
        {
            if(_desaturate)
            {
                colorCorrectionCurves.saturation = Mathf.MoveTowards(colorCorrectionCurves.saturation, lowSaturation, Time.deltaTime * desaturationSpeed);
            } 
            else 
            {
                colorCorrectionCurves.saturation = Mathf.MoveTowards(colorCorrectionCurves.saturation, normalSaturation, Time.deltaTime * returnToNormalSpeed);
            }
        }
    }
}
