/*
 * Stores collected and scanned collectible ids as sets, so repeated adds are ignored; a new model
 * starts with four ids already collected.
 */
using System.Collections.Generic;
public class CollectiblesInventoryModel
{
    public HashSet<string> Collected { get; set; }
	public HashSet<string> ScannedCollected { get; set; }

    public CollectiblesInventoryModel()
    {
        Collected = new HashSet<string>();
		ScannedCollected = new HashSet<string>();

        Collected.Add ("blackheart");
        Collected.Add ("pinkpainter");
        Collected.Add ("purplestars");
		Collected.Add ("whitehemka");
    }
}
