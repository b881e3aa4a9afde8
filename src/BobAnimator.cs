using UnityEngine;

public class BobAnimator : MonoBehaviour
{
    public float Threshold = 10.0f;
    public float Speed = 1.0f;
    private float angle = 0.0f;
    private float currentX = 0.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        currentX = Mathf.Sin(angle) * Threshold;

        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentX, 0);
        // Speed is radians per frame, so the bob rate follows frame rate. 0.1 at 60 fps gives
        // about one sway per second.
        angle += Speed;
    }
}
