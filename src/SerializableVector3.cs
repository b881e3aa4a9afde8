using System;
using UnityEngine;

#region Serializable Vector3

/// <summary>
/// System.Serializable version of Unity's <see cref="Vector3"/>.
/// Supports implicit type-casting to be used just like a <see cref="Vector3"/>.
/// </summary>
[Serializable]
public struct SerializableVector3
{
	/// <summary>
	/// Plain float components with no Unity type, so conversion to and from Vector3 copies x, y and
	/// z exactly.
	/// </summary>
	public SerializableVector3(float rX, float rY, float rZ)
	{
		this.x = rX;
		this.y = rY;
		this.z = rZ;
	}
	
	public float x { get; set; }
	public float y { get; set; }
	public float z { get; set; }
	
	/// <summary>
	/// Formats as "[x, y, z]", e.g. [1, 2.5, 0], using the current culture's number format.
	/// </summary>
	public override string ToString()
	{
		return String.Format("[{0}, {1}, {2}]", x, y, z);
	}
	
	/// <summary>
	/// Allows the SerializableVector3 to be usable in place of a Vector3
	/// </summary>
	/// <param name="rValue"></param>
	/// <returns></returns>
	public static implicit operator Vector3(SerializableVector3 rValue)
	{
		return new Vector3(rValue.x, rValue.y, rValue.z);
	}
	
	/// <summary>
	/// Allows the Vector3 to be usable in place of a SerializableVector3
	/// </summary>
	public static implicit operator SerializableVector3(Vector3 rValue)
	{
		return new SerializableVector3(rValue.x, rValue.y, rValue.z);
	}
}
#endregion
