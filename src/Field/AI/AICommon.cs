/*
 * Holds the aggro snapshot shared by the aggro, reactive, idle and return components on one
 * animated AI object. Awake seeds it from the parent entity's starting position, so parentEntity
 * must be assigned before Awake runs.
 */
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    public class AICommon : MonoBehaviour
    {
        public Vector3 aggroPoint { get; set; }
        public bool aggroResume { get; set; }
        public bool aggroWalkable { get; set; }
        public bool aggroSplineReversed { get; set; }
        public bool aggroWasMoving { get; set; }

        public FieldEntity parentEntity;

        private void Awake()
        {
            aggroPoint = parentEntity.StartingPosition;
            aggroResume = false;
            aggroWalkable = true;
            aggroSplineReversed = false;
            aggroWasMoving = false;
        }
    }
}
