/*
 * Holds one frame's update result, detected-code count and preview pointer; previewSize is the
 * buffer length in bytes, for example 640 x 480 x 2 = 614400.
 */
using System;

public class ZSFrame
{
	public int updateResult;
	public int zapcodeCount;

	public int width;
	public int height;
	public IntPtr preview;
	public const int bytesPerPixel = 2;
	public int previewSize
	{
		get
		{
			return width * height * bytesPerPixel;
		}
	}

	public float[] transformation = new float[4];
}
