/*
 * Shows the reward from the most recent scan inside a UI image. Treasures appear as a flat sprite,
 * while plushes, little dreamers and collectibles are spawned as 3D models parented under the
 * image. OnEnable reads the scan type and the last scan from GameContext and sends them to one
 * Show method. Each Show method first calls RemoveModel to drop the earlier model and then
 * activates the icon root. The model paths blank the image so only the child model is seen, and
 * SetLayer moves the spawned hierarchy onto this object's layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Behavior class for displaying a treasure/plush icon.
/// </summary>
public class TreasurePageantryTreasureSprite : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Root object for treasure icon")]
    private GameObject treasureIconRootGO;

    [SerializeField]
    [Tooltip("Image containing treasure icon sprite")]
    private Image treasureIconImage;
    private void OnEnable()
    {
        // This runs on every enable, so the reward is rebuilt each time the object is activated.
        // Each cast of LastScan assumes it matches ScanType.
        switch (GameContext.Instance.ScanType)
        {
            // An error scan changes nothing and leaves whatever was shown before.
            case GameContext.ScanReward.ERROR:
                break;
            case GameContext.ScanReward.TREASURE:
                ShowTreasure((ScannableTreasure)GameContext.Instance.LastScan);
                break;
            case GameContext.ScanReward.PLUSH:
                ShowPlush((ScannablePlush)GameContext.Instance.LastScan);
                break;
		    case GameContext.ScanReward.LITTLEDREAMER:
				ShowLittleDreamer((ScannableLittleDreamer)GameContext.Instance.LastScan);
				break;
		    case GameContext.ScanReward.COLLECTIBLE:
				ShowCollectible((ScannableModel)GameContext.Instance.LastScan);
				break;
			// When there is no scan reward, the sprite of the last treasure stored in GameContext
			// is shown instead.
			case GameContext.ScanReward.NONE:
                 ShowLastTreasure();
                break;
        }
    }


    //Get the composited prefab for the plush and instance the model
    private void ShowPlush(ScannablePlush plush)
    {
        //Remove the current model
        RemoveModel();
        treasureIconRootGO.SetActive(true);
        // A fully transparent color and a null sprite hide the flat image, while its transform
        // still serves as the parent for the 3D model.
        treasureIconImage.color = new Color(0, 0, 0, 0);
        treasureIconImage.sprite = null;

        if (plush.isRalratec)
        {
            //Instanciate ralratec
            Mood mood = plush.mood;
            // A plush with mood Other takes the world's selected mood when one is set; otherwise
            // it stays Other.
            if (mood == Mood.Other)
            {
                if (GameContext.Instance.WorldModel.SelectedMood != null)
                {
                    mood = (Mood)GameContext.Instance.WorldModel.SelectedMood;
                }
            }
            RalratecActorLite ralratec = Resources.Load<RalratecActorLite>("Gameplay/RalratecLite");
            ralratec = Instantiate(ralratec);
            ralratec.transform.SetParent(treasureIconImage.transform, false);
            // Shifts the actor 500 units along its forward axis and 1200 units down from its
            // prefab position so it sits framed in the image.
            ralratec.transform.localPosition = ralratec.transform.localPosition + ralratec.transform.forward * 500 + ralratec.transform.up * -1200;
            ralratec.transform.localScale = new Vector3(1000, 1000, 1000);
            // A fresh RalratecModel with the chosen mood is set before SetMood and CreateOutfit
            // dress the actor in the plush's model.
            ralratec.RalratecModel = new RalratecModel(mood, null);
            ralratec.SetMood(mood);
            ralratec.CreateOutfit(plush.model);
            // SetLayer has to run after CreateOutfit so the recursion also reaches the outfit
            // objects that call creates.
            SetLayer(ralratec.gameObject, gameObject.layer);
        }
        else
        {
            //If there is no ralratec, then instance the promo plush
            GameObject prefab = Instantiate(plush.model);
            // Passing false for worldPositionStays keeps the prefab's local transform, measured
            // relative to the image.
            prefab.transform.SetParent(treasureIconImage.transform, false);
        }
    }

	//Instance the little dreamer model in its outfit and spin it
	private void ShowLittleDreamer(ScannableLittleDreamer littledreamer)
	{
		//Remove the current model
		RemoveModel();
		treasureIconRootGO.SetActive(true);
		treasureIconImage.color = new Color(0,0,0,0);
		treasureIconImage.sprite = null;

		LittleDreamerOutfitSwapper littleDreamer = Resources.Load<LittleDreamerOutfitSwapper>("Gameplay/LittleDreamerStatic");
		littleDreamer = Instantiate(littleDreamer);
		littleDreamer.transform.SetParent(treasureIconImage.transform, false);
		littleDreamer.transform.localPosition = littleDreamer.transform.localPosition + littleDreamer.transform.forward * -200 + littleDreamer.transform.up * -500;
		littleDreamer.transform.localScale = new Vector3(750, 750, 750);
		// Turns the model 90 degrees about Y as its starting facing; Spin then adds rotation from
		// there.
		littleDreamer.transform.localRotation = Quaternion.Euler (0, 90, 0);
		littleDreamer.gameObject.layer = gameObject.layer;
		littleDreamer.EquipOutfit(littledreamer.outfit);
		SetLayer(littleDreamer.gameObject, gameObject.layer);
		littleDreamer.GetComponent<LittleDreamerActor>().ParticlesShow (false);
		// GetComponentsInChildren also returns this object's own Animator, so every Animator in
		// this hierarchy is switched off and the spin is the only motion.
		Animator[] animators = gameObject.GetComponentsInChildren<Animator> ();
		foreach (Animator a in animators)
			a.enabled = false;
		gameObject.GetComponent<Animator> ().enabled = false;
		StartCoroutine (Spin (littleDreamer.transform));
	}

	/// <summary>
	/// Rotates at 30 degrees per second, which is one full turn every 12 seconds. The loop ends
	/// once the transform is destroyed (for example by RemoveModel), because Unity's null
	/// comparison then returns true.
	/// </summary>
	IEnumerator Spin(Transform trans) {
		float rate = 30f;
		while (trans != null) {
			trans.Rotate (0, rate * Time.deltaTime, 0, Space.Self);
			yield return null;
		}
	}

	/// <summary>
	/// A collectible always uses the Ralratec actor. It takes the world's selected mood, or
	/// Mood.Other when none is set, and is dressed in the scanned model.
	/// </summary>
	private void ShowCollectible(ScannableModel collectiable){
		//Remove the current model
		RemoveModel();
		treasureIconRootGO.SetActive(true);
		treasureIconImage.color = new Color(0,0,0,0);
		treasureIconImage.sprite = null;

			RalratecActorLite ralratec = Resources.Load<RalratecActorLite>("Gameplay/RalratecLite");
			ralratec = Instantiate(ralratec);
			ralratec.transform.SetParent(treasureIconImage.transform, false);
			ralratec.transform.localPosition = ralratec.transform.localPosition + ralratec.transform.forward * 500 + ralratec.transform.up * -1200;
			ralratec.transform.localScale = new Vector3(1000, 1000, 1000);
			Mood mood = GameContext.Instance.WorldModel.SelectedMood ?? Mood.Other;
			ralratec.RalratecModel = new RalratecModel(mood, null);
			ralratec.SetMood(mood);
			ralratec.CreateOutfit(collectiable.model);
			SetLayer(ralratec.gameObject, gameObject.layer);
	}

    /// <summary>
    /// Depth-first recursion: sets the layer on go, then on every descendant.
    /// </summary>
    private void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Only the first child is destroyed. Destroy takes effect at the end of the frame, so the old
    /// model still counts as a child until then.
    /// </summary>
    private void RemoveModel()
    {
        if (treasureIconImage.transform.childCount > 0)
        {
            Destroy(treasureIconImage.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Restores an opaque white tint so the sprite shows with its own colors after a model path has
    /// made the image transparent.
    /// </summary>
    private void ShowTreasure(ScannableTreasure treasure)
    {
        //Get mood icon from scanned treasure
        Sprite treasureSprite = treasure.image;

        //Remove the current model
        RemoveModel();
        treasureIconRootGO.SetActive(true);
        treasureIconImage.color = Color.white;
        treasureIconImage.sprite = treasureSprite;
    }

    //If not a promo treasure, show the last treasure
    private void ShowLastTreasure()
    {
        //Get mood icon from scanned treasure
		Sprite treasureSprite = GameContext.Instance.ViewAssets.TreasureSprites[GameContext.Instance.LastTreasure.Id];

        //Remove the current model
        RemoveModel();
        treasureIconRootGO.SetActive(true);
        treasureIconImage.color = Color.white;
        treasureIconImage.sprite = treasureSprite;
    }

}
