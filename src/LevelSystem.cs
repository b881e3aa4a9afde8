/*
 * Tracks a level and the experience toward it against a per-level requirement list, and picks
 * which locked ultimate to offer next. Init or SetLevelAndExperience supplies the state.
 * AddExperience advances Level when Progess reaches _levelRequirements[Level], carries the surplus
 * over, and then saves. GetUltimateInfo keeps the locked ultimates that are still short of tokens
 * and passes them to SelectInfo, which favours those whose RequiredLevel is close to the next
 * level. The tile list falls back to the world model's list if Init never set it.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class LevelSystem
{
    /// <summary>
    /// Tiles checked for unlock state; filled from the world model on first use when null.
    /// </summary>
    List<UltimateTile> _ultTileList;
    public int Level { get; set; }
    public int Progess { get; set; }

    /// <summary>
    /// Indexed by level: entry n is the experience needed to leave level n, and Count is the number
    /// of levels.
    /// </summary>
    List<int> _levelRequirements;
    

    /// <summary>
    /// Weights for the four closeness bands in SelectInfo, nearest first; only bands that have
    /// candidates contribute, so the weights need not add to one.
    /// </summary>
    private float _greenChance = .9f;
    private float _blueChance = .05f;
    private float _redChange = .03f;
    private float _yellowChance = .02f;

    public void Init( List< UltimateTile > tiles, List<int > requirements )
    {
        _ultTileList = tiles;
        _levelRequirements = requirements;
    }

    public void SetLevelAndExperience(int level, int experience)
    {
        Level = level;
        Progess = experience;
    }

    public void AddExperience(int experience)
    {
        // The gain is reported to the world model before the null check, so it is registered even
        // when no level data exists.
        GameContext.Instance.WorldModel.RegisterExperienceGain(experience);
        if (_levelRequirements == null)
        {
            Debug.LogWarning("Warning: Level requirements is null");
            return;
        }

        // Only one level is gained per call: with requirements [100, 200], Progess 90 at level 0
        // and 250 experience, excess is 240, giving level 1 with Progess 240, already above that
        // level's requirement.
        if (Progess + experience >= _levelRequirements[Level])
        {
            int excess = Progess + experience - _levelRequirements[Level];
            // hit level cap?
            if (Level + 1 < _levelRequirements.Count)
            {
                ++Level;
                // update localytics at level up
                LocalyticsManager.SetProfileAttribute("Moonflower Level", (long)Level);
                LocalyticsManager.TagMoonflowerLevelUp( Level );

                Progess = excess;
                
                // tell views to update moon flowers
                HZPureEventBus.Instance.OnAdvanceMoodLevel.PublishIfValid(Level);

            }
            else
            {
                // At the last level, progress is clamped to that level's requirement and the
                // surplus is dropped.
                Progess = _levelRequirements[Level];
            }
            
        }
        else
        {
            Progess += experience;
        }
        // Saved on every path except the early return for missing requirements.
        SaveController.SaveWorldBackup();
    }

    public int LevelRequirements(int level)
    {
        return _levelRequirements[level];
    }

    public int CurrentRequirements()
    {
        return _levelRequirements[Level];
    }

    public float CurrentLevelExperiencePercent()
    {
        // Fraction of the current level, e.g. 50 of 200 gives 0.25; it can exceed 1 when a single
        // gain overshoots the next requirement.
        return (float)Progess/(float)_levelRequirements[Level];
    }

    public int LevelCount()
    {
        return _levelRequirements.Count;
    }

    public bool NotAllUnlocked()
    {
        // Returns true as soon as any tile is still locked; an empty list gives false.
        if( _ultTileList == null ) _ultTileList = GameContext.Instance.WorldModel._ultimateTiles;
        for( int i = 0; i < _ultTileList.Count; ++i )
        {
            if( _ultTileList[i].UltimateModel.IsUnlocked ) continue;

            return true;
        }

        return false;
    }

    public bool GetUltimateInfo( out UltimateInfo info )
    {
        info = null;

        if( _ultTileList == null ) _ultTileList = GameContext.Instance.WorldModel._ultimateTiles;

        List< UltimateInfo > list = new List< UltimateInfo >();
        for( int i = 0; i < _ultTileList.Count; ++i )
        {
            if( _ultTileList[i].UltimateModel.IsUnlocked ) continue;
            // Locked ultimates that already hold enough tokens are skipped too.
            if (_ultTileList[i].UltimateModel.TokensCollected >= _ultTileList[i].UltimateInfo.RequiredTokens) continue;
            list.Add( _ultTileList[i].UltimateInfo );
        }

        if( list.Count == 0 ) return false;

        info = SelectInfo( list );
        if (info == null)
            return false;

        return true;
    }

    private UltimateInfo SelectInfo( List< UltimateInfo > list )
    {
        // A non-empty override name matched against a candidate's GameObject name wins outright
        // and is cleared once used, so it applies to one pick; if nothing matches it stays set.
        string overrideUlt =  GameContext.Instance.WorldModel.ChickenPlant.OverrideUltimate;
        if (!string.IsNullOrEmpty(overrideUlt))
        {
            foreach (var ult in list)
            {
                if (ult.gameObject.name == overrideUlt)
                {
                    GameContext.Instance.WorldModel.ChickenPlant.OverrideUltimate = null;
                    return ult;
                }
            }
        }

        List< List< UltimateInfo > > classified = new List< List< UltimateInfo > >( 4 );
        classified.Add( new List< UltimateInfo >() );
        classified.Add( new List< UltimateInfo >() );
        classified.Add( new List< UltimateInfo >() );
        classified.Add( new List< UltimateInfo >() );
        // Bands measure how far a candidate's RequiredLevel sits above the next level: with Level
        // 2, RequiredLevel 3 or lower goes to band 0, 4–5 to band 1, 6–7 to band 2, and 8 and up
        // to band 3.
        int requiredLevel = Level + 1;
        for( int i = 0; i < list.Count; ++i )
        {
            int difference = list[i].RequiredLevel - requiredLevel;
            if( difference >= 5 )
            {
                classified[3].Add( list[i] );
            }
            else if( difference >= 3 )
            {
                classified[2].Add( list[i] );
            }
            else if( difference >= 1 )
            {
                classified[1].Add( list[i] );
            }
            else
            {
                classified[0].Add( list[i] );
            }
        }

        float sum = 0;
        float[] chance = new float[4];
        chance[0] = ( classified[0].Count > 0 ) ? _greenChance : 0; sum += chance[0];
        chance[1] = ( classified[1].Count > 0 ) ?  _blueChance : 0; sum += chance[1];
        chance[2] = ( classified[2].Count > 0 ) ?  _redChange : 0; sum += chance[2];
        chance[3] = ( classified[3].Count > 0 ) ?  _yellowChance : 0; sum += chance[3];

        // Weighted pick: with only bands 0 and 1 filled, sum is .95, and a roll up to .9 chooses
        // band 0 while a higher roll chooses band 1; a member of that band is then picked
        // uniformly.
        float randomRange = Random.Range( 0.0f, sum );
        sum = 0;
        for( int i = 0; i < chance.Length; ++i )
        {
            sum += chance[i];
            if( randomRange <= sum )
            {
                return classified[i][ Random.Range( 0, classified[i].Count ) ];
            }
        }

        return null;
    }
    
}
