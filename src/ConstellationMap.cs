/*
 * Builds the display object for one constellation. Init stores the constellation record and the
 * unlocked flag, runs BuildConstellation and picks a rotation speed for this instance. BuildMesh
 * turns the stars' local positions into a filled polygon mesh in the mood colour, more opaque when
 * unlocked. It then finds the polygon's centroid on the x/z plane and passes it to
 * BuildOutfitInCenter. The centroid path runs CenterOfPolygon, ConvertToVec2, then CenterX and
 * CenterY, and each of the last two divides by the signed area from AreaOfPolygon.
 */
using UnityEngine;

public class ConstellationMap : MonoBehaviour
{
    public GameObject StarEffect;
    public GameObject ConnectionEffect;
    public Material ConnectionMaterial;
    public Transform ConstellationContainer;
    public Material ConstellationMaterial;
    public Texture[] TextureMaps;

    private CollectionConstellation mInfo = null;
    /// <summary>
    /// The star objects; their order is the vertex order BuildMesh uses, so the triangle index
    /// lists depend on it.
    /// </summary>
    private GameObject[] mStarList = null;
    private GameObject[] mConnectionList = null;

    private float rotationSpeed = 0f;
    private bool mUnlocked;

    public void Init(CollectionConstellation constellationInfo, bool unlocked)
    {
        mInfo = constellationInfo;
        mUnlocked = unlocked;
        BuildConstellation();
        // Float Random.Range gives a speed between 0.1 and 0.2, so constellations do not all share
        // one rate.
        rotationSpeed= Random.Range(.1f, 0.2f);
        Vector3 angle = ConstellationContainer.localEulerAngles;
    }

    public Mood Mood
    {
        // Reads the stored record, so this needs Init to have run first.
        get { return mInfo.mood; }
    }

    public Vector3 GetRandomPoint()
    {
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length-1;
        // with no stars, index 0 is out of range.
        return mStarList[Random.Range(0, mStarList.Length)].transform.position;
    }

    public CollectionConstellation Info
    {
        get { return mInfo; }
    }

    public void Update()
    {
        Vector3 angle = ConstellationContainer.localEulerAngles;
        angle.y += rotationSpeed;
    }

    private void BuildConstellation()
    {
    }

    private void BuildStar(Vector3 localPos, int index)
    {
    }

    private void BuildConnection(Transform p1, Transform p2, int current, int next)
    {
    }

    private void BuildMesh()
    {
        int pointCount = mStarList.Length;
        // Two or fewer stars enclose no area, so the method returns before any renderer or filter
        // is added.
        if (pointCount <= 2)
        {
            return;
        }

        MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();

        Mesh mesh = new Mesh();
        mesh.name = "ConstellationMesh";

        MeshFilter filter = gameObject.AddComponent<MeshFilter>();
        filter.mesh = mesh;

        Vector3[] vertices = new Vector3[pointCount];

        int[] triangles = null;

        for (int i = 0; i < pointCount; i++)
        {
            vertices[i] = mStarList[i].transform.localPosition;
        }

        // Fixed index lists for three to six stars, taken in list order; for example, four stars
        // give triangles (0,3,1) and (3,2,1). Any other count leaves triangles null.
        if (pointCount == 3)
        {
            triangles = new[] { 0, 2, 1 };

        }
        else if (pointCount == 4)
        {
            triangles = new[] { 0, 3, 1, 3, 2, 1 };
        }
        else if (pointCount == 5)
        {
            triangles = new[] { 0, 4, 1, 4, 3, 2, 2, 1, 4 };
        }
        else if (pointCount == 6)
        {
            triangles = new[] { 0, 5, 3, 5, 4, 3, 3, 2, 0, 2, 1, 0 };
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
       
        Color color = MoodColors.GetColor(mInfo.mood);
        // Unlocked constellations draw at alpha 0.75 and locked ones at 0.25, over the same mood
        // colour.
        if (mUnlocked)
        {
            color.a = 0.75f;
        }
        else
        {
            color.a = 0.25f;
        }
        // Instantiate copies the material, so setting the colour changes only this constellation
        // and not the shared asset.
        Material material = Instantiate(ConstellationMaterial) as Material;
        material.color = color;
        renderer.material = material;

        // The vertices are local positions, so the centre is in this object's local space, with y
        // forced to 0.
        BuildOutfitInCenter(CenterOfPolygon(mesh.vertices));
    }

    private void BuildOutfitInCenter(Vector3 center)
    {
    }

    private void TintMaterialFromType(Material material)
    {
        Color color = MoodColors.GetColor(mInfo.mood);
        // The tint uses the mood colour at a fixed alpha of 0.2 and is written to the shader's
        // _TintColor property.
        color.a = 0.2f;
        material.SetColor("_TintColor", color);
    }

    private Vector3 CenterOfPolygon(Vector3[] points)
    {
        Vector2[] temp = ConvertToVec2(points);
        // The polygon's second coordinate goes back into z, which reverses the x/z to x/y mapping
        // in ConvertToVec2.
        return new Vector3(CenterX(temp), 0f, CenterY(temp));
    }

    private Vector2[] ConvertToVec2(Vector3[] points)
    {
        Vector2[] temp = new Vector2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            temp[i] = new Vector2(points[i].x, points[i].z);
        }
        return temp;
    }

    private float CenterX(Vector2[] points)
    {
        // Centroid x = sum((xi + xj) * cross) / (6A). For the square (0,0),(2,0),(2,2),(0,2): A =
        // 4, areaMult = 1/24 and sum = 16 + 8 = 24, which gives x = 1.
        float areaMult = 1f / (6f * AreaOfPolygon(points));
        float sum = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            int next = i + 1;
            if (next >= points.Length)
            {
                next = 0;
            }
            sum += (points[i].x + points[next].x) * (points[i].x * points[next].y - points[next].x * points[i].y);
        }
        return areaMult * sum;
    }

    private float CenterY(Vector2[] points)
    {
        // Same as CenterX but weighted by the y values; for the same square it also gives 1.
        float areaMult = 1f / (6f * AreaOfPolygon(points));
        float sum = 0f;

        for (int i = 0; i < points.Length; i++)
        {
            int next = i + 1;
            if (next >= points.Length)
            {
                next = 0;
            }
            sum += (points[i].y + points[next].y) * (points[i].x * points[next].y - points[next].x * points[i].y);
        }
        return areaMult * sum;
    }

    /// <summary>
    /// Shoelace formula: half the sum of cross products of consecutive points, wrapping the last
    /// point to the first. For that square it gives 8 * 0.5 = 4. Clockwise order gives a negative
    /// area, but the centroid divides by the same sign, so the signs cancel. Collinear points give
    /// 0, which makes areaMult infinite.
    /// </summary>
    private float AreaOfPolygon(Vector2[] points)
    {
        float result = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            int next = i + 1;
            if (next >= points.Length)
            {
                next = 0;
            }
            result = result + (points[i].x * points[next].y - points[next].x * points[i].y);
        }
        return result * 0.5f;
    }
}
