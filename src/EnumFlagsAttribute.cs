/*
 * Parameterless inspector marker attribute that carries no data of its own.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute()
	{
	}
}
