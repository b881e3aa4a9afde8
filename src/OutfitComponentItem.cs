/*
 * Drives one tile in the outfit picker. Setup fills a preview RalratecActorLite with the given
 * mood and outfit, calls FreezeInRandomPosition on it, and applies the locked and equipped looks.
 * Pointer enter, pointer exit and button clicks are forwarded to the owning OutfitComponent along
 * with this item. AnimateUnlock plays the lock's break animation after a short delay and marks the
 * item unlocked when it completes.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Wrapper class for letting the Outfit component system know about the Game Object for a
/// given outfit.
/// </summary>
public class OutfitComponentItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image _boarderImage;
    [SerializeField]
    private SkeletonAnimation _spineLock;
    [SerializeField]
    private Sprite[] _boarderSprites;
    [SerializeField]
    private RalratecActorLite _ralratec;
    [SerializeField]
    private SnappyButton _button;
    

    private OutfitComponent _component;
    private string _id;
    private bool _equppied;
    private bool _locked;

    public RectTransform RectTrans
    {
        get { return GetComponent<RectTransform>(); }
    }

    public string OutfitID
    {
        get { return _id; }
    }

    public bool Equppied
    {
        get { return _equppied; }
    }

    public bool Unlocked
    {
        get { return !_locked; }
    }

    /// <summary>
    /// Setup an outfit item within the outfit selection system.
    /// </summary>
    /// <param name="id">The id for this outfit.</param>
    public void Setup(OutfitComponent component, Mood mood, string id, GameObject outfit, bool unlocked, bool equppied)
    {
        _component = component;
        _id = id;
        
        _ralratec.RalratecModel = new RalratecModel(mood, null);
        _ralratec.SetMood(mood);

        if (outfit != null)
        {
            _ralratec.CreateOutfit(outfit);
            _ralratec.SetOutfit(true);
        }
        _ralratec.FreezeInRandomPosition();
        ItemUnlocked(unlocked);
        ItemEquppied(equppied);
        // The id passed by the button is ignored; the component receives this item instead.
        _button.AddEventListener("click", OnClick);
    }

    public void ItemEquppied(bool value)
    {
        _equppied = value;
        if (_equppied)
        {
            // _boarderSprites needs at least two entries: index 1 marks equipped and index 0
            // unequipped.
            _boarderImage.sprite = _boarderSprites[1];
        }
        else
        {
            _boarderImage.sprite = _boarderSprites[0];
        }
    }

    public void ItemUnlocked(bool value)
    {
        _locked = !value;
        if (!_locked)
        {
            // Unlocked previews get a tint with alpha 0 and the lock hidden; locked ones get alpha
            // 0.7 and the lock shown.
            _ralratec.SetRalratecTint(new Color(1, 1, 1, 0));
            _spineLock.gameObject.SetActive(false);
        }
        else
        {
            _ralratec.SetRalratecTint(new Color(1, 1, 1, 0.7f));
            _spineLock.gameObject.SetActive(true);
        }
    }

    public void AnimateUnlock()
    {
        // Coroutines cannot start on an inactive GameObject, so in that case the start is put off
        // by 0.01 s through WaitFor.
        if (!gameObject.activeInHierarchy)
        {
            WaitFor.Wait(0.01f, () =>
            {
                StartCoroutine(AnimateLock(0.5f));
            });
        }
        else
        {
            StartCoroutine(AnimateLock(0.5f));
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _component.OnEnterHighLightItem(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _component.OnExitHighLightItem(this);
    }

    private void OnClick(string id)
    {
        _component.OnOutfitClicked(this);
    }

    private IEnumerator AnimateLock(float delay)
    {
        float time = 0;
        // Waits frame by frame; with a delay of 0.5 the break animation starts once the summed
        // deltaTime reaches 0.5.
        while (time < delay)
        {
            time += Time.deltaTime;
            yield return null;
        }
        _spineLock.state.SetAnimation(0, "break", false);
        // The handler is added after the animation is set and removes itself on its first call, so
        // the first Complete event on this state, on any track, unlocks the item.
        _spineLock.state.Complete += OnCompleteUnlock;
    }

    private void OnCompleteUnlock(Spine.TrackEntry entry)
    {
        _spineLock.state.Complete -= OnCompleteUnlock;
        ItemUnlocked(true);
    }
}
