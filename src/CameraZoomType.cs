/// <summary>
/// The camera poses the dolly can move to: the default zoomed out and zoomed in poses, one close-up
/// per kind of thing the camera frames, and the far and overview poses reached by pinching.
/// </summary>
public enum CameraZoomType
{
    DEFAULT_ZOOMEDOUT,
    DEFAULT_ZOOMEDIN,
    BIGBAD_ZOOMEDIN,
    RALRATEC_ZOOMEDIN,
    MEDTREE_ZOOMEDIN,
    LARGETREE_ZOOMEDIN,
    FarAway,
    FullOverview
}
