using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Hanazuki")]
    public class IfHemkasReadyToWalk : FsmStateAction
    {

        [RequiredField]
        public FsmGameObject gameObject;
        
        [UIHint(UIHint.FsmName)]
        public FsmString fsmName;

        
        //what state to check
        [RequiredField]
        public FsmString stateName;
        
        [RequiredField]        
		public FsmBool isSelected;
		[RequiredField]
        public FsmEnum trackedObject;
		[RequiredField]
        //output variable
        public FsmBool storeWalkingEnabled;

        private PlayMakerFSM fsm;
       
        /// <summary>
        /// The target FSM is looked up once on entry; if gameObject is null, fsm keeps the value
        /// from an earlier entry.
        /// </summary>
        public override void OnEnter()
        {
            var animFSM = gameObject.Value;
            
            if(animFSM != null)
            {
                fsm = ActionHelpers.GetGameObjectFsm(animFSM, fsmName.Value);
            }
        }

        public override void OnUpdate()
        {
            // Reset every frame, so the output is true only while all four checks below pass in
            // the same frame.
            storeWalkingEnabled.Value = false;
            
            //if we find our target fsm
            //and the active state is on wait (we are ready to walk)
            //and we are not selected
            //and we are not target tracking
            if(fsm != null)
            {
                if(fsm.ActiveStateName == stateName.Value)
                {
                    if(!isSelected.Value)
                    {
                        // trackedObject must hold a RalratecActor.TrackingObject value for this cast.
                        if((RalratecActor.TrackingObject)trackedObject.Value == RalratecActor.TrackingObject.None)
                        {
                            storeWalkingEnabled.Value = true;
                        }
                    }
                }
                
            }
        }
    }
}
