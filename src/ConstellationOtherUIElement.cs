/*
 * One entry in the "other" constellation layout. Init gives the image, shadow and background their
 * own material copies, tinting the shadow black and the background with the given colour.
 * UpdateElement switches the entry between its unlocked and locked looks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstellationOtherUIElement : MonoBehaviour
{
		[SerializeField]
		private Image _image;
		[SerializeField]
		private Image _shadow;
		[SerializeField]
		private Image _bg;

		private Material _material;
		private string _id;
		private ConstellationOtherUIController.LayoutType _type;
		private bool _unlocked;

		public string ID { get { return _id; } }

		public ConstellationOtherUIController.LayoutType Type { get { return _type; } }
		
		public bool IsUnlocked { get { return _unlocked; } }

		public void Init (Sprite sprite, string id, Material material, ConstellationOtherUIController.LayoutType type, Color bgColor)
		{
				_image.sprite = sprite;
				_shadow.sprite = sprite;
				// Each image gets its own copy of the material, so changing "_Color" on one does
				// not tint the shared asset or the other images.
				_material = Object.Instantiate (material);
				_image.material = _material;
				_shadow.material = Object.Instantiate (material);
				_shadow.material.SetColor ("_Color", Color.black);
				_bg.material = Object.Instantiate (material);
				_bg.material.SetColor ("_Color", bgColor);

				_id = id;
				_type = type;
		}

		public void UpdateElement (bool value)
		{				
				// Does nothing before Init has created the material; in that case _unlocked is
				// left unchanged.
				if (_material == null) {
						return;
				}

				_unlocked = value;

				// Unlocked shows the sprite in white with its shadow. Locked shows a black
				// silhouette with no shadow.
				if (value) {
						_material.SetColor ("_Color", Color.white);
						_shadow.gameObject.SetActive(true);
				} else {
						_material.SetColor ("_Color", Color.black);
						_shadow.gameObject.SetActive(false);
				}
		}
}
