/*
 * Declares the drag-handling callbacks (pointer down, drag start, update and end) that concrete
 * MonoBehaviour subclasses must implement.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Selrivia.Input {
	public abstract class DragFallback : MonoBehaviour {		
		public abstract void OnDown(int pointerId, Vector3 position);

		public abstract void OnDragStart(int id, Vector3 position);		
		
		public abstract void OnDragUpdate(int id, Vector3 position, Vector3 delta);
		
		public abstract void OnDragEnd(int id, Vector3 position);
	}
}
