/*
 * Sends analytics to Localytics. Awake hooks the SDK into the Android application lifecycle with a
 * key chosen by build type and turns on logging and analytics registration. The static Tag methods
 * each build a dictionary of string attributes from their arguments and from GameContext state,
 * then send it through TagEvent, which swallows any SDK exception. Some helpers call WorldModel
 * Register methods and send the number returned, so each call of those helpers also makes that
 * call once.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalyticsUnity;

public class LocalyticsManager : MonoBehaviour
{
    public const string KTestAPIKey = "YOUR_LOCALYTICS_TEST_API_KEY";
    public const string KReleaseAPIKey = "YOUR_LOCALYTICS_RELEASE_API_KEY";

    /// <summary>
    /// Returns the test key in development builds, where Debug.isDebugBuild is true, and the
    /// release key otherwise.
    /// </summary>
    public static string APIKey
    {
        get
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                return KTestAPIKey;
            }

            return KReleaseAPIKey;
        }
    }

    void Awake()
    {
        // Through Unity's Java bridge, gets the current activity's Application and registers
        // Localytics lifecycle callbacks built with the chosen key; each using block disposes its
        // Java reference afterwards.
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject application = currentActivity.Call<AndroidJavaObject>("getApplication"))
        using (AndroidJavaObject lifecycleCallbacks = new AndroidJavaObject("com.localytics.android.LocalyticsActivityLifecycleCallbacks", application, LocalyticsManager.APIKey))
            application.Call("registerActivityLifecycleCallbacks", lifecycleCallbacks);

        // Logging is enabled in every build, not only in debug builds.
        Localytics.LoggingEnabled = true;
        Localytics.RegisterForAnalyticsEvents();
    }

    /// <summary>
    /// Common send point for every Tag helper; any exception from the SDK is caught and dropped, so
    /// analytics failures never reach game code.
    /// </summary>
    public static void TagEvent(string eventName, Dictionary<string, string> attributes)
    {
        try
        {
            Localytics.TagEvent(eventName, attributes, 0L);
        }
        catch { }
    }

    /// <summary>
    /// Both overloads set attributes at application scope and drop exceptions the same way.
    /// </summary>
    public static void SetProfileAttribute(string attribute, long value)
    {
        try
        {
            Localytics.SetProfileAttribute(attribute, value, Localytics.ProfileScope.Application);
        }
        catch { }
    }

    public static void SetProfileAttribute(string attribute, string value)
    {
        try
        {
            Localytics.SetProfileAttribute(attribute, value, Localytics.ProfileScope.Application);
        }
        catch { }
    }

    public static void TagScan(Scannable scannable)
    {
        // A null scannable sends nothing, and because this return comes first, RegisterScan is not
        // called either.
        if(scannable == null)
        {
            return;
        }

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        // These key strings are what reports group by; changing one, spelling included, starts a
        // separate attribute.
        attributes["Zappar Code"] = scannable.GetZapparCode();
        attributes["Catagory"] = scannable.category.ToString();
        attributes["Item Number"] = scannable.itemNumber;
        attributes["Description"] = scannable.description;
        attributes["Wave"] = scannable.wave.ToString();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();
        // RegisterScan is called once per tagged scan, and its return value is sent as the scan
        // number.
        attributes["Scan Number"] = GameContext.Instance.WorldModel.RegisterScan().ToString();
            
        // Only plush and treasure scannables add a Mood; any other kind sends no Mood key.
        if (scannable is ScannablePlush)
        {
            attributes["Mood"] = (scannable as ScannablePlush).mood.ToString();
        }
        else if (scannable is ScannableTreasure)
        {
            attributes["Mood"] = (scannable as ScannableTreasure).mood.ToString();
        }

        TagEvent("Code Scan", attributes);
    }

    /// <summary>
    /// There is no null check here, so a null info throws before TagEvent, outside its catch.
    /// </summary>
    public static void TagEpicUnlock(UltimateInfo info)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        // The ID is the GameObject's name, so renaming the object changes the reported ID.
        attributes["Epic ID"] = info.gameObject.name;
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Epic Unlock", attributes);
    }

    public static void TagMoodSelect(Mood mood)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Mood"] = mood.ToString();
        // bool.ToString gives "True" only when BraceletManager reports Connected, and "False"
        // otherwise.
        attributes["Bracelet"] = (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected).ToString();

        TagEvent("Mood Select", attributes);
    }

    public static void TagRalratecMeterFill(Mood mood)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Mood"] = mood.ToString();

        TagEvent("Ralratec Meter Fill", attributes);
    }

    public static void TagTreeMeterFill(Mood mood)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Mood"] = mood.ToString();

        TagEvent("Tree Meter Fill", attributes);
    }

    public static void TagHideAndSeek(Mood mood)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Mood"] = mood.ToString();
        attributes["Bracelet"] = (BraceletManager.Instance.CurrentState == BraceletManager.State.Connected).ToString();

        TagEvent("Hide And Seek", attributes);
    }

    public static void TagLittleDreamerTreasure(string treasureId)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Treasure ID"] = treasureId;

        //Try to load more independent treasure attributes based off the id
        try
        {
            // If the code does not resolve to a treasure, the as-cast yields null and the next
            // member access throws. The catch then adds Failed Load, keeping Treasure ID and any
            // attribute set before the failure.
            ScannableTreasure scannableTreasure = GameContext.Instance.ViewAssets.ScannableFromCode(treasureId) as ScannableTreasure;    
            attributes["Zappar Code"] = scannableTreasure.GetZapparCode();
            attributes["Catagory"] = scannableTreasure.category.ToString();
            attributes["Item Number"] = scannableTreasure.itemNumber;
            attributes["Description"] = scannableTreasure.description;
            attributes["Wave"] = scannableTreasure.wave.ToString();
            attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();
            attributes["Mood"] = scannableTreasure.mood.ToString();
        }
        catch
        {
            attributes["Failed Load"] = true.ToString();
        }

        TagEvent("Treasure From Little Dreamer", attributes);
    }

    public static void TagCompletedOnboarding()
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Completed Onboarding", attributes);
    }

    public static void TagChickenPlantReward(string rewardType, string rewardId)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Reward Type"] = rewardType;
        attributes["Reward ID"] = rewardId;
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Chicken Plant Reward", attributes);
    }

    public static void TagChickenPlantRequest(ChickenPlantModel chickenPlant)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        // Reads the plant's current request, so call this while that request is still set.
        attributes["Fruit Mood"] = chickenPlant.RequestedMood.ToString();
        attributes["Fruit Amount"] = chickenPlant.RequestedAmount.ToString();
        attributes["Gem Count"] = chickenPlant.RequestedGemCount.ToString();

        TagEvent("Chicken Plant Request", attributes);
    }

    public static void TagBigBadDefeated()
    {
        // The event is sent with an empty attribute set.
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        
        TagEvent("Big Bad Defeated", attributes);
    }

    public static void TagBraceletConnect()
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        // RegisterBraceletConnect is called on every tag, and its result is sent as the connect
        // count.
        attributes["Connect Number"] = GameContext.Instance.WorldModel.RegisterBraceletConnect().ToString();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Bracelet Connect", attributes);
    }

    public static void TagVideoView(string videoId)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Video ID"] = videoId;
        // RegisterVideoView is called once per tagged view, and its result is sent as the running
        // total.
        attributes["Total View Number"] = GameContext.Instance.WorldModel.RegisterVideoView().ToString();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Video View", attributes);
    }

    public static void TagMoonflowerLevelUp(int level)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Level"] = level.ToString();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Moonflower Level Up", attributes);
    }

    public static void TagConstellationComplete(CollectionConstellation constellation)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["Constellation ID"] = constellation.id;
        attributes["Description"] = constellation.description;
        attributes["Mood"] = constellation.mood.ToString();
        attributes["Days Since Install"] = GameContext.Instance.WorldModel.GetDaysSinceInstall().ToString();

        TagEvent("Constellation Complete", attributes);
    }
}
