/*
 * Holds scene references to the previous and next arrow objects.
 */
using UnityEngine;

public class ConstellationArrowsUIController : MonoBehaviour
{

	public GameObject PrevArrow;
	public GameObject NextArrow;
}
