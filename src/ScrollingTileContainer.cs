/*
 * Scrolls a row of copied tiles to the right without end. Start lays out tileCount copies of the
 * template edge to edge, going left from the origin, then hides the template. Update moves each
 * copy every frame and wraps any copy that passes one tile width back to the far left of the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollingTileContainer : MonoBehaviour {
    [Range(0f, 50f)]
    public float ScrollSpeed;
    public int tileCount = 2;
    public GameObject Tile;
    public RectTransform Container;
    private List<GameObject> tiles; 
    private float tileWidth;

    public ScrollingTileContainer() {
    }

    public void Start () {
       tiles = new List<GameObject>();
       tileWidth = Tile.GetComponent<RectTransform>().sizeDelta.x;
        for (int i = 0; i < tileCount; i++) {
            GameObject tile = Instantiate(Tile) as GameObject;
            tile.transform.SetParent(Container);
            tile.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            tile.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Copies sit at 0, -w, -2w and so on, forming a continuous strip.
            tile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-(tileWidth) * i, 0);
            tiles.Add(tile);
        }

        Tile.SetActive(false);
    }

    void Update () {
        foreach(GameObject tile in tiles) {
            RectTransform rectTransform = tile.GetComponent<RectTransform>();
            float xPos = rectTransform.anchoredPosition.x;
            // The speed is in units per frame, not per second.
            xPos += ScrollSpeed;
            rectTransform.anchoredPosition = new Vector2(xPos, 0);

            if (xPos > tileWidth) {
                // Moves the tile back by the width of the whole row. Example: with two 100-wide
                // tiles, a tile at 101 goes to 101 - 200 = -99, just behind the other tile.
                xPos -= tileWidth * tiles.Count;
                rectTransform.anchoredPosition = new Vector2(xPos, 0);
            }
        }
    }
}
