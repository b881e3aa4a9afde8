/*
 * Holds an enemy's hit points, run-away values, target garden and attack flag; dead at zero or
 * fewer hit points.
 */
using UnityEngine;

public class BigBadModel : System.Object
{
	public int HitPoints { get; set; } 
	public int RunAwayHitPoints { get; set; } 
	public int RunAwayCount { get; set; }
	public MoodGardenModel TargetMoodGarden { get; set; }
	 
	public bool IsDead
	{
		get
		{
			return HitPoints <= 0;
		}
	}

	public bool IsAttacking { get; set; }
}
