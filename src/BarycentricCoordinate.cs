/*
 * Turns vertex positions into colours whose red, green and blue channels are barycentric weights
 * for an equilateral triangle of side 1, centred on the origin in the XZ plane. ToBaryColors maps
 * each vertex in order through ToBarycentric and ToColor.
 */
using UnityEngine;

public class BarycentricCoordinate
{
	private static readonly float	height = Mathf.Sqrt(0.75f);
	// (x,y,z) position in global coordinate system
	/*
		+y  /| bot1
		| //
		| /
		|/ top
		\_______
		   +x
		  \
		   \ bot2
	*/
	private static readonly Vector3	refVector = new Vector3(0, 0, 1);		// bot1
	
	public BarycentricCoordinate()
	{
	}
	
	// Barycentric.ToBaryColors.
	public static Color[]			ToBaryColors(Vector3[] vertices)
	{
		Color[]						colorArray = new Color[vertices.Length];
		
		for (int i = 0; i < vertices.Length; ++i)
		{
			Vector3					barycentricCoord;
			
			barycentricCoord = ToBarycentric(vertices[i]);
			colorArray[i] = ToColor(barycentricCoord);
		}
		
		return colorArray;
	}

	private static Vector3			ToBarycentric(Vector3 vertex)
	{
		Vector3						coord = Vector3.zero;
		
		coord.x = RotatedYDot(vertex, 0);			// bot1
		coord.y = RotatedYDot(vertex, 120);			// bot2
		coord.z = RotatedYDot(vertex, 240);			// top
		return coord;
	}

	private static float			RotatedYDot(Vector3 vertex, float angle)
	{
		Vector3						rotation;
		
		rotation = Quaternion.AngleAxis(angle, Vector3.up) * refVector;
		// With h = sqrt(0.75) ≈ 0.866, the corner at projection 2h/3 maps to 1 and the opposite
		// edge at -h/3 maps to 0. For example, vertex (0,0,0.577) gives (0.577+0.289)/0.866 = 1 at
		// 0 degrees and 0 at 120 and 240. Points outside the triangle give values outside 0..1,
		// and nothing clamps them.
		return (Vector3.Dot(rotation, vertex) + (height / 3.0f)) / height;		// v/h
	}
	
	private static Color			ToColor(Vector3 coord)
	{
		Color						barycentric = new Color();
		
		barycentric.r = coord.x;
		barycentric.g = coord.y;
		barycentric.b = coord.z;
		barycentric.a = 1;
		return barycentric;
	}
}
