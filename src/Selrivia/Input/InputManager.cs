/*
 * Turns Unity EventSystem pointer callbacks into down, tap, drag, long-press and pinch
 * notifications for registered listeners. InputManager receives the pointer events and its
 * per-frame Update. It forwards them, with the pointer id clamped, to one static InputGesture
 * shared by every InputManager. InputGesture keeps a fixed array of Pointer objects, each a small
 * state machine that hands every event to its current PointerState. The states switch their
 * Pointer to another state and call back into InputGesture's Send methods, which loop over the
 * listener lists. Pinch detection sits above the per-pointer machines and takes over two pointers
 * that are pressed at the same time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selrivia.Input{

	/// <summary>
	/// Holds the listener lists, the Pointer array and the current pinch pair; every public entry
	/// point takes a pointer id that indexes the array directly.
	/// </summary>
	public class InputGesture{
		/// <summary>
		/// Listener lists are plain Lists, so adding one listener twice makes it called twice and
		/// Remove drops one occurrence. Adding or removing a listener from inside a callback of the
		/// same list makes the running foreach throw InvalidOperationException.
		/// </summary>
		private List<DownListener> downListeners=new List<DownListener>();
		private List<TapListener> tapListeners=new List<TapListener>();
		private List<DragListener> dragListeners=new List<DragListener>();
        private List<PinchListener> pinchListeners = new List<PinchListener>();
        private List<LongpressListener> longpressListeners=new List<LongpressListener>();

        /// <summary>
        /// Send methods pass Vector2 screen positions into these Vector3 parameters, so z is always
        /// 0.
        /// </summary>
        public interface DownListener{
            void OnDown(int pointerId, Vector3 position);
        }

        public interface TapListener{
            void OnTap(int pointerId, Vector3 position);
        }

		public interface DragListener{
            void OnDragStart(int pointerId, Vector3 position);
            void OnDragUpdate(int pointerId, Vector3 position, Vector3 delta);
            void OnDragEnd(int pointerId, Vector3 position);
		}

		/// <summary>
		/// Both positions are the pair's stored lastPosition values; the first belongs to the pinch
		/// pointer with the lower id.
		/// </summary>
		public interface PinchListener{
            void OnPinchStart(Vector2 firstPinchPosition, Vector2 secondPinchPosition);
            void OnPinchUpdate(Vector2 firstPinchPosition, Vector2 secondPinchPosition);
            void OnPinchEnd(Vector2 firstPinchPosition, Vector2 secondPinchPosition);
		}

		public interface LongpressListener{
            void OnLongpressStart(int pointerId,Vector3 position);
            void OnLongpressUpdate(int pointerId,Vector3 position);
            void OnLongpressEnd(int pointerId,Vector3 position);
		}

		/// <summary>
		/// Base for the per-pointer states. The default handlers only track position, so any event
		/// a state does not override just updates lastPosition and delta.
		/// </summary>
		private class PointerState{
			protected readonly Pointer pointer;

			public PointerState(Pointer p){
				pointer=p;
			}

			/// <summary>
			/// Position and delta are stored on the Pointer, not on the state, so they carry over
			/// when the pointer switches state.
			/// </summary>
			protected Vector2 lastPosition{
				set{
					pointer.lastPosition = value;
				}
				get{
					return pointer.lastPosition;
				}
			}
			protected Vector2 delta{
				set{
					pointer.delta = value;
				}

				get{
					return pointer.delta;
				}
			}

			/// <summary>
			/// A new press starts with zero delta, so the first movement delta is measured from the
			/// press position.
			/// </summary>
			public virtual void PointerDown(Vector2 position){
				delta = Vector2.zero;
				lastPosition=position;
			}

			public virtual void PointerUp(Vector2 position){
				UpdatePosition(position);
			}

			public virtual void BeginDrag(Vector2 position){
				UpdatePosition(position);
			}

			public virtual void Drag(Vector2 position){
				UpdatePosition(position);
			}

			public virtual void EndDrag(Vector2 position){
				UpdatePosition(position);
			}

			public virtual void Reset(){
			}

			public virtual void Update(float deltaTime){
			}

			/// <summary>
			/// Example: lastPosition (10,10) and position (13,14) give delta (3,4) and a new
			/// lastPosition of (13,14).
			/// </summary>
			private void UpdatePosition(Vector2 position){
				delta = position - lastPosition;
				lastPosition=position;
			}
		}

		/// <summary>
		/// Idle state; only a press leaves it.
		/// </summary>
		private class NoPointerState : PointerState{
			public NoPointerState(Pointer p):base(p){
			}

            public override void PointerDown(Vector2 position){
                base.PointerDown(position);
                // The state switches before listeners run and before InputGesture.PointerDown
                // calls BeginPinch, so this pointer already counts as down there.
                pointer.SetState(pointer.DownPointerState());
                pointer.SendPointerDownToListeners(position);
            }
		}

		/// <summary>
		/// Pressed and not yet moved: a drag start leads to DragPointerState, a release to a tap,
		/// and enough held time to a long press.
		/// </summary>
		private class DownPointerState : PointerState{
			public DownPointerState(Pointer p):base(p){
			}

			/// <summary>
			/// Time accumulated since the press; DownPointerState() resets it to 0 each time the
			/// state is entered.
			/// </summary>
			private float timer;

			public override void Reset(){
				base.Reset();
				timer=0;
			}

            public override void BeginDrag(Vector2 position){
                base.BeginDrag(position);
                pointer.SetState(pointer.DragPointerState(position));
                pointer.SendDragStartToListeners(position);
            }

            /// <summary>
            /// A release before any drag or long press counts as a tap.
            /// </summary>
            public override void PointerUp(Vector2 position){
                base.PointerUp(position);
                pointer.SetState(pointer.NoPointerState());
                pointer.SendTapToListeners(position);
            }

            public override void Update(float deltaTime){
                base.Update(deltaTime);
                timer+=deltaTime;
                // Once the accumulated time reaches WAIT, in the units of deltaTime, the long
                // press starts at the last known position. Leaving the state stops the timer, and
                // the next press restarts it from 0.
                if(timer>=LongPressPointerState.WAIT){
                    pointer.SetState(pointer.LongPressPointerState(lastPosition));
                    pointer.SendLongpressStartToListeners(lastPosition);
                }
            }
		}

		/// <summary>
		/// Held past the wait time. Releasing ends the long press without a tap, and dragging ends
		/// it and starts a drag.
		/// </summary>
		private class LongPressPointerState : PointerState{
			public const float WAIT=100.1337f;
            private Vector3 initialPosition;

			public LongPressPointerState(Pointer p):base(p){
			}

			/// <summary>
			/// Overload used by Pointer.LongPressPointerState: clears the base state and records
			/// where the long press began.
			/// </summary>
			public void Reset(Vector3 position){
				Reset ();
                initialPosition = position;
			}

			public override void BeginDrag(Vector2 position){
				base.BeginDrag(position);
				pointer.SetState(pointer.DragPointerState(position));
                // Long-press end goes out before drag start, so listeners see the two gestures in
                // sequence.
                pointer.SendLongpressEndToListeners(position);
				pointer.SendDragStartToListeners(position);
			}

            public override void Update(float deltaTime){
                base.Update(deltaTime);
                // Every frame reports the stored start position, not the pointer's current one.
                pointer.SendLongpressUpdateToListeners(initialPosition);
            }

            public override void PointerUp(Vector2 position){
                base.PointerUp(position);
                pointer.SetState(pointer.NoPointerState());
                pointer.SendLongpressEndToListeners(position);
            }
		}

		/// <summary>
		/// Active drag: every Drag call reports position and movement, and EndDrag or a release
		/// closes the drag.
		/// </summary>
		private class DragPointerState : PointerState{
			public DragPointerState(Pointer p):base(p){
			}

			/// <summary>
			/// The parameter shadows the property; this.lastPosition writes to the Pointer's shared
			/// field.
			/// </summary>
			public void Reset(Vector2 lastPosition){
				Reset ();
				this.lastPosition=lastPosition;
			}

            public override void Drag(Vector2 position){
                // The delta is taken before base.Drag overwrites lastPosition, so it equals the
                // delta base.Drag stores.
                Vector2 delta=position-lastPosition;
                base.Drag(position);
                pointer.SendDragUpdateToListeners(position,delta);
            }

            public override void EndDrag(Vector2 position){
                base.EndDrag(position);
                pointer.SetState(pointer.NoPointerState());
                pointer.SendDragEndToListeners(position);
            }

            /// <summary>
            /// A release without an EndDrag still closes the drag for listeners.
            /// </summary>
            public override void PointerUp(Vector2 position){
                base.PointerUp(position);
                pointer.SetState(pointer.NoPointerState());
                pointer.SendDragEndToListeners(position);
            }
		}

		/// <summary>
		/// Pointer claimed by a pinch: its own events only update its position, and a release
		/// returns it to idle without notifying anyone. Pinch updates are sent by
		/// InputGesture.PinchDrag.
		/// </summary>
		private class PinchPointerState : PointerState{
			public PinchPointerState(Pointer p):base(p){
			}

            public override void PointerUp(Vector2 position){
                base.PointerUp(position);
                pointer.SetState(pointer.NoPointerState());
            }
		}

		/// <summary>
		/// After a pinch ends, a pointer still held sits here, producing no tap, drag or long press
		/// until it is lifted.
		/// </summary>
		private class UsedPointerState : PointerState{
			public UsedPointerState(Pointer p):base(p){
			}

            public override void PointerUp(Vector2 position){
                base.PointerUp(position);
                pointer.SetState(pointer.NoPointerState());
            }
		}

		/// <summary>
		/// One finger or button: delegates each event to its current state and forwards the state's
		/// notifications to InputGesture with its own id. It owns one object of each state, which
		/// it reuses.
		/// </summary>
		private class Pointer{
			private PointerState state;

            private InputGesture gesture;
            private int pointerId;

			private DownPointerState downPointerState;
			private NoPointerState noPointerState;
			private LongPressPointerState longPressPointerState;
			private DragPointerState dragPointerState;
			private PinchPointerState pinchPointerState;
			private UsedPointerState usedPointerState;

			public Vector2 lastPosition;
			public Vector2 delta;

            public Pointer(InputGesture gesture,int pID){
                this.gesture=gesture;
                this.pointerId=pID;

				downPointerState=new DownPointerState(this);
				noPointerState=new NoPointerState(this);
				longPressPointerState=new LongPressPointerState(this);
				dragPointerState=new DragPointerState(this);
				pinchPointerState=new PinchPointerState(this);
				usedPointerState=new UsedPointerState(this);

				// Must come after the state objects are created, because NoPointerState() resets
				// the field it returns.
				state=NoPointerState();
			}

			public PointerState GetState(){
				return state;
			}

			public void SetState(PointerState state){
				this.state=state;
			}

			public void PointerDown(Vector2 position){
				state.PointerDown(position);
			}

			public void PointerUp(Vector2 position){
				state.PointerUp(position);
			}

			public void BeginDrag(Vector2 position){
				state.BeginDrag(position);
			}

			public void Drag(Vector2 position){
				state.Drag(position);
			}

			public void EndDrag(Vector2 position){
				state.EndDrag(position);
			}

			public void Update(float deltaTime){
				state.Update(deltaTime);
			}

            public void SendPointerDownToListeners(Vector2 position){
                gesture.SendPointerDownToListeners(pointerId,position);
            }
            public void SendTapToListeners(Vector2 position){
                gesture.SendTapToListeners(pointerId,position);
            }

            public void SendLongpressStartToListeners(Vector2 position){
                gesture.SendLongpressStartToListeners(pointerId,position);
            }

            public void SendLongpressUpdateToListeners(Vector2 position){
                gesture.SendLongpressUpdateToListeners(pointerId,position);
            }

            public void SendLongpressEndToListeners(Vector2 position){
                gesture.SendLongpressEndToListeners(pointerId,position);
            }

            public void SendDragStartToListeners(Vector2 position){
                gesture.SendDragStartToListeners(pointerId,position);
            }

            public void SendDragUpdateToListeners(Vector2 position, Vector2 delta){
                gesture.SendDragUpdateToListeners(pointerId,position,delta);
            }

            public void SendDragEndToListeners(Vector2 position){
                gesture.SendDragEndToListeners(pointerId,position);
            }

			/// <summary>
			/// Each accessor resets its shared state object before handing it out, so entering a
			/// state again restarts it; for example, the long-press timer starts from 0 on every
			/// press.
			/// </summary>
			public PointerState DownPointerState(){
				downPointerState.Reset();
				return downPointerState;
			}

			public PointerState NoPointerState(){
				noPointerState.Reset();
				return noPointerState;
			}

			public PointerState LongPressPointerState(Vector3 lastPosition){
				longPressPointerState.Reset(lastPosition);
				return longPressPointerState;
			}

			/// <summary>
			/// DragPointerState.Reset takes a Vector2, so z is dropped from this Vector3.
			/// </summary>
			public PointerState DragPointerState(Vector3 position){
				dragPointerState.Reset(position);
				return dragPointerState;
			}

			public PointerState PinchPointerState(){
				pinchPointerState.Reset ();
				return pinchPointerState;
			}

			public PointerState UsedPointerState(){
				usedPointerState.Reset ();
				return usedPointerState;
			}
		}

		/// <summary>
		/// One Pointer for each index from 0 to 10; the index is the pointer id listeners receive.
		/// </summary>
		private Pointer[] pointers=new Pointer[11];

        public InputGesture(){
            for(int i=0; i<pointers.Length; i++){
                pointers[i]=new Pointer(this,i);
            }
        }

		/// <summary>
		/// The pinch pair; isPinching is true only while both are set.
		/// </summary>
		private Pointer pinchPointer1;
		private Pointer pinchPointer2;

        private bool isPinching{
            get{return pinchPointer1!=null && pinchPointer2!=null;}
        }

		/// <summary>
		/// A pinch can only start on a press, and only when none is running.
		/// </summary>
		public void PointerDown(int pointerID, Vector2 position){
			pointers [pointerID].PointerDown (position);
			if(!isPinching){
				BeginPinch ();
			}
		}

		/// <summary>
		/// Any release while pinching ends the pinch, whether or not the lifted pointer belongs to
		/// the pair.
		/// </summary>
		public void PointerUp(int pointerID, Vector2 position){
			pointers [pointerID].PointerUp (position);
			if(isPinching){
				EndPinch ();
			}
		}

		public void BeginDrag(int pointerID, Vector2 position){
			pointers [pointerID].BeginDrag (position);
		}

		public void Drag(int pointerID, Vector2 position){
			pointers [pointerID].Drag (position);

			// While pinching, a drag event from any pointer sends a pinch update with both stored
			// positions.
			PinchDrag ();
		}

		private void PinchDrag(){
			if(isPinching){
				SendPinchUpdateToListeners(pinchPointer1.lastPosition, pinchPointer2.lastPosition);
			}
		}

		public void EndDrag(int pointerID, Vector2 position){
			pointers [pointerID].EndDrag (position);
		}

		/// <summary>
		/// Every pointer is ticked each frame; only the Down and LongPress states react to time.
		/// </summary>
		public void Update(float deltaTime){
			foreach (Pointer pointer in pointers) {
				pointer.Update(deltaTime);
			}
		}

		/// <summary>
		/// Only pointers in DownPointerState count, so pointers that are dragging or long-pressing
		/// are left out. Exactly two are needed: if one finger has already started a drag, a second
		/// press finds one down pointer and starts no pinch. Array order makes pinchPointer1 the
		/// lower id.
		/// </summary>
		private void BeginPinch(){
			List<Pointer> downPointers = new List<Pointer> ();
			foreach (Pointer pointer in pointers) {
                if(pointer.GetState()is DownPointerState){
					downPointers.Add(pointer);
				}
			}

			if (downPointers.Count == 2) {
				pinchPointer1 = downPointers [0];
				pinchPointer2 = downPointers [1];

				pinchPointer1.SetState(pinchPointer1.PinchPointerState());
				pinchPointer2.SetState(pinchPointer2.PinchPointerState());

                SendPinchStartToListeners(pinchPointer1.lastPosition, pinchPointer2.lastPosition);
			}
		}

		private void EndPinch(){
            // Positions are sent before the pair is cleared.
            SendPinchEndToListeners(pinchPointer1.lastPosition, pinchPointer2.lastPosition);

            // A pair member that was just lifted is already in NoPointerState and is skipped. A
            // member still held moves to UsedPointerState and is cleared, which makes isPinching
            // false.
            if(pinchPointer1!=null && pinchPointer1.GetState()is PinchPointerState){
				pinchPointer1.SetState(pinchPointer1.UsedPointerState());

				pinchPointer1=null;
			}

            if(pinchPointer2!=null && pinchPointer2.GetState()is PinchPointerState){
				pinchPointer2.SetState(pinchPointer2.UsedPointerState());

				pinchPointer2=null;
			}
		}

		public void AddDownListener(DownListener downListener){
			downListeners.Add (downListener);
		}

		public void RemoveDownListener(DownListener downListener){
			downListeners.Remove (downListener);
		}

		public void AddTapListener(TapListener tapListener){
			tapListeners.Add (tapListener);
		}

		public void RemoveTapListener(TapListener tapListener){
			tapListeners.Remove (tapListener);
		}

		public void AddDragListener(DragListener dragListener){
			dragListeners.Add (dragListener);
		}

		public void RemoveDragListener(DragListener dragListener){
			dragListeners.Remove (dragListener);
		}

		public void AddPinchListener(PinchListener pinchListener){
			pinchListeners.Add (pinchListener);
		}

		public void RemovePinchListener(PinchListener pinchListener){
			pinchListeners.Remove (pinchListener);
		}

		public void AddLongpressListener(LongpressListener longpressListener){
			longpressListeners.Add (longpressListener);
		}

		public void RemoveLongpressListener(LongpressListener longpressListener){
			longpressListeners.Remove (longpressListener);
		}

        /// <summary>
        /// Each Send loop calls listeners in the order they were added.
        /// </summary>
        private void SendTapToListeners(int pointerId,Vector2 position){
            foreach (TapListener tapListener in tapListeners) {
                tapListener.OnTap(pointerId,position);
            }
        }

        private void SendPointerDownToListeners(int pointerId, Vector2 position){
            foreach(DownListener downListener in downListeners){
                downListener.OnDown(pointerId,position);
            }
        }

		private void SendDragStartToListeners(int pointerId, Vector2 position){
			foreach (DragListener dragListener in dragListeners) {
                dragListener.OnDragStart(pointerId,position);
			}
		}

        private void SendDragUpdateToListeners(int pointerId, Vector2 position, Vector2 delta){
			foreach (DragListener dragListener in dragListeners) {
                dragListener.OnDragUpdate(pointerId, position, delta);
			}
		}

        private void SendDragEndToListeners(int pointerId, Vector2 position){
			foreach (DragListener dragListener in dragListeners) {
                dragListener.OnDragEnd(pointerId,position);
			}
		}

        private void SendPinchStartToListeners(Vector2 firstPinchPosition, Vector2 secondPinchPosition){
			foreach (PinchListener pinchListener in pinchListeners) {
                pinchListener.OnPinchStart(firstPinchPosition, secondPinchPosition);
			}
		}

        private void SendPinchUpdateToListeners(Vector2 firstPinchPosition, Vector2 secondPinchPosition){
			foreach (PinchListener pinchListener in pinchListeners) {
                pinchListener.OnPinchUpdate(firstPinchPosition, secondPinchPosition);
			}
		}

        private void SendPinchEndToListeners(Vector2 firstPinchPosition, Vector2 secondPinchPosition){
			foreach (PinchListener pinchListener in pinchListeners) {
                pinchListener.OnPinchEnd(firstPinchPosition, secondPinchPosition);
			}
		}

        private void SendLongpressStartToListeners(int pointerId, Vector2 position){
			foreach (LongpressListener longpressListener in longpressListeners) {
                longpressListener.OnLongpressStart(pointerId,position);
			}
		}

        private void SendLongpressUpdateToListeners(int pointerId, Vector2 position){
			foreach (LongpressListener longpressListener in longpressListeners) {
                longpressListener.OnLongpressUpdate(pointerId,position);
			}
		}

        private void SendLongpressEndToListeners(int pointerId, Vector2 position){
			foreach (LongpressListener longpressListener in longpressListeners) {
                longpressListener.OnLongpressEnd(pointerId,position);
			}
		}
	}

	/// <summary>
	/// Receives EventSystem pointer and drag callbacks for this object and feeds them to the shared
	/// InputGesture. The static Add and Remove methods register listeners on that same instance, so
	/// callers need no reference to any InputManager.
	/// </summary>
	public class InputManager : MonoBehaviour, 
		IPointerDownHandler, IPointerUpHandler, 
		IBeginDragHandler, IDragHandler, IEndDragHandler
    {
		
        /// <summary>
        /// Static, so every InputManager feeds the same pointers. Each active instance's Update
        /// also ticks it, so with two instances the timers advance twice per frame.
        /// </summary>
        private static InputGesture inputGesture=new InputGesture();

		public void OnPointerDown(PointerEventData eventData) {
			// Clamping folds negative ids, such as Unity's mouse-button ids, into slot 0, which
			// they then share.
			int pointerID = Mathf.Clamp (eventData.pointerId, 0, 11);
			inputGesture.PointerDown (pointerID, eventData.position);
		}

		public void OnPointerUp(PointerEventData eventData) {
			int pointerID = Mathf.Clamp (eventData.pointerId, 0, 11);
			inputGesture.PointerUp (pointerID, eventData.position);
		}

		public void OnBeginDrag(PointerEventData eventData) {
			int pointerID = Mathf.Clamp (eventData.pointerId, 0, 11);
			inputGesture.BeginDrag (pointerID, eventData.position);
		}

		public void OnDrag(PointerEventData eventData){
			int pointerID = Mathf.Clamp (eventData.pointerId, 0, 11);
			inputGesture.Drag (pointerID, eventData.position);
		}

		public void OnEndDrag(PointerEventData eventData) {
			int pointerID = Mathf.Clamp (eventData.pointerId, 0, 11);
			inputGesture.EndDrag (pointerID, eventData.position);
		}

        private void Update(){
            inputGesture.Update(Time.deltaTime);    

            // In debug builds only, pressing key 4 opens or toggles the debug menu. A fourth touch
            // beginning while exactly four fingers are down does the same.
            if (Debug.isDebugBuild)
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha4))
                {
                    DebugMenu();
                }
            if (UnityEngine.Input.touchCount == 4)
                    if (UnityEngine.Input.GetTouch(3).phase == TouchPhase.Began)
                        DebugMenu();
           }
        }

        /// <summary>
        /// Needs an object named ForegroundCanvas. The first call creates a DebugWindow object
        /// carrying DebugTools under that canvas, and later calls flip the found component's
        /// enabled flag.
        /// </summary>
        private void DebugMenu() {
            var panelView = GameObject.Find ("ForegroundCanvas");
            if (panelView == null) {
                Debug.LogWarning ("Warning: unable to find panel view");
                return;
            }

            var menu = DebugTools.FindObjectOfType<DebugTools>();
            if(menu == null) {
                var o = new GameObject();
                o.name = "DebugWindow";
                menu=o.AddComponent<DebugTools>();
                o.transform.SetParent (panelView.transform);
            }
            else {
                menu.enabled = !menu.enabled;
            }
        }

		/// <summary>
		/// These static pass-throughs register on the shared InputGesture, so a listener receives
		/// events from every InputManager.
		/// </summary>
		public static void AddDownListener(InputGesture.DownListener downListener){
			inputGesture.AddDownListener (downListener);
		}

		public static void RemoveDownListener(InputGesture.DownListener downListener){
			inputGesture.RemoveDownListener (downListener);
		}

		public static void AddTapListener(InputGesture.TapListener tapListener){
			inputGesture.AddTapListener (tapListener);
		}

		public static void RemoveTapListener(InputGesture.TapListener tapListener){
			inputGesture.RemoveTapListener (tapListener);
		}

		public static void AddDragListener(InputGesture.DragListener dragListener){
			inputGesture.AddDragListener (dragListener);
		}

		public static void RemoveDragListener(InputGesture.DragListener dragListener){
			inputGesture.RemoveDragListener (dragListener);
		}

		public static void AddPinchListener(InputGesture.PinchListener pinchListener){
			inputGesture.AddPinchListener (pinchListener);
		}

		public static void RemovePinchListener(InputGesture.PinchListener pinchListener){
			inputGesture.RemovePinchListener (pinchListener);
		}

		public static void AddLongpressListener(InputGesture.LongpressListener longpressListener){
			inputGesture.AddLongpressListener (longpressListener);
		}

		public static void RemoveLongpressListener(InputGesture.LongpressListener longpressListener){
			inputGesture.RemoveLongpressListener (longpressListener);
		}
	}
}
