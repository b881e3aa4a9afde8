/*
 * Turns a list of sprites named "id_color" into lookup tables: sprite by id, mood by id, and ids
 * grouped by mood. Each color word maps to one mood through a fixed table. Names with the wrong
 * shape or an unknown color are logged and skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New TreasureData", menuName = "Hanazuki/TreasureData")]
public class TreasureData : ScriptableObject
{
    [SerializeField] private List<Sprite> _sprites;

    public void Read(out Dictionary<string, Sprite> treasureSprites, out Dictionary<string, Mood> treasureMoods, out Dictionary<Mood, List<string>> moodTreasures)
    {
        treasureSprites = new Dictionary<string, Sprite>();
        treasureMoods = new Dictionary<string, Mood>();

        moodTreasures = new Dictionary<Mood, List<string>>();

        // Every mood gets an empty list first, so looking up any mood in moodTreasures never
        // misses, even a mood with no sprites.
        foreach (Mood mood in Enum.GetValues(typeof(Mood)))
        {
            moodTreasures.Add(mood, new List<string>());
        }

        Dictionary<string, Mood> colorDictionary = new Dictionary<string, Mood>()
        {
            { "yellow", Mood.FunnySunbeam },
            { "orange", Mood.WackyShocks },
            { "red", Mood.FeistyFury },
            { "blue", Mood.SadScoops },
            { "teal", Mood.MellonOut },
            { "purple", Mood.RiskyRascal },
            { "pink", Mood.CheeriePie },
            { "white", Mood.MixyMarvellous },
            { "aqua", Mood.GlimmerGlam },
            { "green", Mood.ScaredySocks }
        };

        foreach (var e in _sprites)
        {
            // A name such as "gem_yellow" gives the id "gem" and the mood FunnySunbeam. A name
            // with no underscore or more than one underscore fails the length check.
            var sections = e.name.Split('_');

            if (sections.Length != 2)
            {
                Debug.LogWarning("Malformed sprite name: " + e.name, e);
                continue;
            }

            Mood mood;

            if (!colorDictionary.TryGetValue(sections[1], out mood))
            {
                Debug.LogWarning("Unknown mood in sprite name: " + e.name, e);
                continue;
            }

            string id = sections[0];

            // Dictionary.Add throws on a repeated id, so two sprites with the same id prefix stop
            // the read.
            treasureSprites.Add(id, e);
            treasureMoods.Add(id, mood);

            moodTreasures[mood].Add(id);
        }
    }
}
