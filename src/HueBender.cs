/*
 * Cycles the hue of a fixed colour while its saturation and value stay the same. The hue starts at
 * a random point and moves forward by speed on each Update call.
 */
using UnityEngine;

public class HueBender {
    HSVColor hsvColor;
    float currHue;
    float speed;

    public HueBender(Color color, float speed) {
        hsvColor = new HSVColor(color);
        this.speed = speed;
        currHue = UnityEngine.Random.Range(0.0f, 1.0f);
    }

    public Color Update() {
        // The step is per call, not per second. Example: 0.98 + 0.05 = 1.03, which wraps to 0.03.
        currHue += speed;

        if (currHue > 1) {
            currHue--;
        }

        hsvColor.Hue = currHue;

        return  hsvColor.GetColor();
    }
}
