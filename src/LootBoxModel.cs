/*
 * Plain data for one loot box: its type, a goo amount, treasure strings and fruit moods, with both
 * lists starting empty.
 */
using System.Collections.Generic;

public class LootBoxModel {
    public LootBoxModel() {
        Fruits = new List<Mood>();
        Treasures = new List<string>();
    }

    public LootBoxType LootBoxType { get; set; }
    public int Goo { get; set; }
    public List<string> Treasures { get; set; }
    public List<Mood> Fruits { get; set; }
}
