/*
 * Swaps a UI image between two sprites: enabling resets it to normal, Highlight shows the
 * highlighted sprite and fires an animator trigger, and PlaySound plays the sibling AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightStateButton : MonoBehaviour
{
    public Animator animator;
    public Image image;
    public Sprite normal;
    public Sprite highlit;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        image.sprite = normal;
    }

    public void Highlight()
    {
        image.sprite = highlit;
        animator.SetTrigger("Highlight");
    }

    public void PlaySound()
    {
        audioSource.Play();
    }
}
