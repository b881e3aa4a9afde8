/*
 * Moves a colour smoothly through a fixed palette. The palette is stored as HSV values, and each
 * Update call eases hue, saturation and value toward a randomly chosen palette entry. When the
 * three tweens finish, the next call picks a different entry and starts new tweens from the
 * current colour. The result is returned as RGB.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorBender {
    private List<HSVColor> hsvColorList;
    private float speed;

    private HSVColor currColor;

    private HSVColor targetColor;

    private BasicTween hueTween;
    private BasicTween saturationTween;
    private BasicTween luminosityTween;

    /// <summary>
    /// Needs at least one colour, because the start colour is read from index 0.
    /// </summary>
    public ColorBender(List<Color> colorList, float speed) {
        hsvColorList = new List<HSVColor>();
        this.speed = speed;

        for (int i = 0; i < colorList.Count; i++)
        {
            hsvColorList.Add(new HSVColor(colorList[i]));
        }

        currColor = new HSVColor(colorList[0]);
    }

    public Color Update()
    {
        // On the first call, and on the call after the tweens finish, the colour is returned
        // unchanged while new tweens are set up.
        if (hueTween != null && !hueTween.IsComplete)
        {
            currColor.Hue = hueTween.Update();
            currColor.Saturation = saturationTween.Update();
            currColor.Luminosity = luminosityTween.Update();
        }
        else
        {
            ChangeTargetColor();
        }

        return Color.HSVToRGB(currColor.Hue, currColor.Saturation, currColor.Luminosity);
    }

    /// <summary>
    /// All three tweens start from the current colour, so a new target never makes the colour jump.
    /// </summary>
    private void ChangeTargetColor() {
        targetColor = GetRandomColor();

        Debug.Log("New Target Color" + targetColor.GetHSVValueString());

        hueTween = new BasicTween(currColor.Hue, targetColor.Hue, speed, Ease.SineEaseInOut, 0f);
        saturationTween = new BasicTween(currColor.Saturation, targetColor.Saturation, speed, Ease.SineEaseInOut, 0f);
        luminosityTween = new BasicTween(currColor.Luminosity, targetColor.Luminosity, speed, Ease.SineEaseInOut, 0f);
    }

    public HSVColor GetRandomColor()
    {
        HSVColor newHSVColor = hsvColorList[UnityEngine.Random.Range(0, hsvColorList.Count)];

        // Entries are compared by reference, and targetColor is itself a list entry, so the
        // current target is never picked twice in a row unless the palette has only one colour.
        // Before the first target exists, any entry is accepted.
        while (hsvColorList.Count > 1 && newHSVColor == targetColor)
        {
            newHSVColor = hsvColorList[UnityEngine.Random.Range(0, hsvColorList.Count)];
        }

        return newHSVColor;
    }
}

public class HSVColor
{
    public float Hue;
    public float Saturation;
    /// <summary>
    /// Holds the V (value) channel from RGBToHSV.
    /// </summary>
    public float Luminosity;

    public HSVColor(Color color) {
        Color.RGBToHSV(color,out Hue, out Saturation, out Luminosity);
    }

    public string GetHSVValueString()
    {
        string colorString = "H:" + Hue.ToString() + " S:" + Saturation.ToString() + " V:" + Luminosity.ToString();

        return colorString;
    }

    public Color GetColor()
    {
        return Color.HSVToRGB(Hue, Saturation, Luminosity);
    }
}
