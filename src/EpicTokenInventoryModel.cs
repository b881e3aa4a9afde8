/*
 * Counts tokens per string id in a dictionary. The adding and setting methods recreate the
 * dictionary if it was set to null and create missing ids at zero. The subtracting and removing
 * methods do nothing for a null dictionary or an unknown id.
 */
using UnityEngine;
using System.Collections.Generic;

public class EpicTokenInventoryModel
{
    public EpicTokenInventoryModel ()
    {
		TokenInventory = new Dictionary<string, int>();   
    }
    public Dictionary<string, int> TokenInventory
	{
        get;
        set;
	}

    public void AddToken(string id)
    {
        // The public setter can leave the dictionary null, so it is rebuilt before use.
        if(TokenInventory == null)
            TokenInventory = new Dictionary<string, int>();
        if( !TokenInventory.ContainsKey(id) )
            TokenInventory.Add(id, 0 );
        TokenInventory[id]++;
     }

    public void AddTokenAmount(string id, int amount)
    {
        if(TokenInventory == null)
            TokenInventory = new Dictionary<string, int>();
        if( !TokenInventory.ContainsKey(id) )
            TokenInventory.Add(id, 0 );
        TokenInventory[id] += amount;
    }

    public void SubtractToken(string id)
    {
		// An id already at zero is left untouched.
		if(TokenInventory == null || !TokenInventory.ContainsKey(id) || TokenInventory[id] == 0)
            return;

        TokenInventory[id]--;
    }

    public void SubtractTokenAmount(string id, int amount)
    {
		if(TokenInventory == null || !TokenInventory.ContainsKey(id) || TokenInventory[id] == 0)
            return;

        TokenInventory[id] -= amount;
        // Clamps at zero: 3 minus 5 gives -2, stored as 0.
        if( TokenInventory[id] < 0 )
            TokenInventory[id] = 0;
    }

    public void SetTokenAmount(string id, int amount)
    {
        if(TokenInventory == null)
            TokenInventory = new Dictionary<string, int>();
        if( !TokenInventory.ContainsKey(id) )
            TokenInventory.Add(id, 0 );

        // Assigns the amount as given, with no clamp.
        TokenInventory[id] = amount;
    }
    
    public void ClearInventory()
    {
        if(TokenInventory == null)
            return;
        TokenInventory.Clear();
    }

	public void RemoveInventory(string id)
	{
		if(TokenInventory == null || !TokenInventory.ContainsKey(id))
			return;
		// Unlike setting the amount to zero, this drops the id entirely.
		TokenInventory.Remove(id);
	}
}
