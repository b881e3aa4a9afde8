/*
 * Declares the platform-invoke bindings to the native "zapcodescan" library and has no logic of
 * its own. Flags cross the boundary as ints, so 1 and 0 stand for on and off. The frame getters
 * take no frame argument, so they read the frame the native side holds after the last
 * zs_updateFrame call. The zapcode getters take an index from 0 to zs_getFrameZapcodeCount() minus
 * one.
 */
using System;
using System.Runtime.InteropServices;

public class AndroidZapcode
{
    [DllImport("zapcodescan")]
    public static extern void zs_clearTargets();

    [DllImport("zapcodescan")]
    public static extern int zs_addTarget([MarshalAs(UnmanagedType.LPStr)] string path, int enableTracking);

    [DllImport("zapcodescan")]
    public static extern int zs_numTargetsLoaded();

    [DllImport("zapcodescan")]
    public static extern int zs_hasCamera(ZapcodeWrapper.CameraOrientation cameraOrientation);

    /// <summary>
    /// The callback goes in as a raw IntPtr, so the caller has to turn a delegate into a function
    /// pointer and keep that delegate referenced for as long as native code may call it.
    /// </summary>
    [DllImport("zapcodescan")]
    public static extern ZapcodeWrapper.CameraStatus zs_startCamera(ZapcodeWrapper.CameraOrientation preferredOrientation, IntPtr callback);

    [DllImport("zapcodescan")]
    public static extern void zs_stopCamera();

    [DllImport("zapcodescan")]
    public static extern void zs_setRawDataEnabled(int enable);

    [DllImport("zapcodescan")]
    public static extern void zs_setPreviewDataEnabled(int enable);


    [DllImport("zapcodescan")]
    public static extern void zs_setScreenRotationCW(int rotation);

    [DllImport("zapcodescan")]
    public static extern int zs_updateFrame();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameIsNew();

    [DllImport("zapcodescan")]
    public static extern IntPtr zs_getFrameTransformation();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameIsFlipped();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameReferenceWidth();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameReferenceHeight();

    [DllImport("zapcodescan")]
    public static extern IntPtr zs_getFramePreviewData();

    [DllImport("zapcodescan")]
    public static extern int zs_getFramePreviewWidth();

    [DllImport("zapcodescan")]
    public static extern int zs_getFramePreviewHeight();

    [DllImport("zapcodescan")]
    public static extern IntPtr zs_getFrameRawData();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameRawWidth();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameRawHeight();

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameZapcodeCount();

    /// <summary>
    /// Values are 64-bit unsigned; ZapcodeManager treats 0 as no code and skips it.
    /// </summary>
    [DllImport("zapcodescan")]
    public static extern ulong zs_getFrameZapcodeValue(int index);

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameZapcodeIsErrorCorrectionUsed(int index);

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameZapcodeCorrectedSymbolCount(int index);

    [DllImport("zapcodescan")]
    public static extern int zs_getFrameZapcodeCorrectedSymbolLocation(int code_index, int symbol_index);

}
