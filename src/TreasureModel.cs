/*
 * Plain data that pairs a treasure id string with a mood.
 */
using Polenter.Serialization;

public class TreasureModel {
    public TreasureModel() {
    }

    public string Id { get; set; }
    public Mood Mood { get; set; }
}
