/*
 * Runs a step-by-step guidance sequence driven by a trigger circle. Each time a tank whose id is
 * "10000" enters this trigger, the circle's parent is moved to the next ConstValue target position
 * and GameManager's guidance state is advanced: move, enterGrass, moveToAi, then killAi. At killAi
 * the whole group is hidden. When GameEvent.guidanceEvent later reports moveToSkillAi, OnGuidance
 * shows the group again at the skill target, and the next entry destroys it and sets
 * killAiInSkill.
 */
using UnityEngine;
using JALLATIX;

public class GuidanceCircle : MonoBehaviour {

    private void Start()
    {
        GameEvent.guidanceEvent.AddListener(OnGuidance);
    }

    /// <summary>
    /// The current state is read before it is changed, so one entry advances the sequence by
    /// exactly one step.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
       Tank tank = other.GetComponent<Tank>();
        if(tank != null)
        {
            if(tank.id == "10000")
            {
                switch (GameManager.currentGuidanceState)
                {
                    case GuidanceState.move:
                        GameManager.SetGuidanceState(GuidanceState.enterGrass);
                        transform.parent.position = ConstValue.enterGrassTragetPos;
                        break;
                    case GuidanceState.enterGrass:
                        GameManager.SetGuidanceState(GuidanceState.moveToAi);
                        transform.parent.position = ConstValue.moveToAiTragetPos;
                        break;
                    case GuidanceState.moveToAi:
                        // The group is hidden rather than moved. Its children include this circle,
                        // so its collider stops firing until OnGuidance reactivates the children.
                        foreach (Transform child in transform.parent)
                        {
                            child.gameObject.SetActive(false);
                        }
                        GameManager.SetGuidanceState(GuidanceState.killAi);
                        break;
                    case GuidanceState.moveToSkillAi:
                        transform.parent.gameObject.SetActive(false);
                        // Destroy is deferred to the end of the frame, so the state change on the
                        // next line still runs.
                        Destroy(transform.parent.gameObject);
                        GameManager.SetGuidanceState(GuidanceState.killAiInSkill);
                        break;
                    case GuidanceState.killAiInSkill:
                        break;
                    default:
                        break;
                }
            }
        }


    }

    private void OnGuidance(GuidanceState guidanceState)
    {
        switch (guidanceState)
        {
            // This reverses the hiding done in the moveToAi trigger case, then places the group at
            // the skill target.
            case GuidanceState.moveToSkillAi:
                foreach (Transform child in transform.parent)
                {
                    child.gameObject.SetActive(true);
                }
                transform.parent.position = ConstValue.moveToSkillAiTragetPos;

                break;
            default:
                break;
        }
    }

    private void OnDestroy()
    {
        // Removes the listener so the event no longer calls back into a destroyed component.
        GameEvent.guidanceEvent.RemoveListener(OnGuidance);
    }
}
