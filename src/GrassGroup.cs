/*
 * Marks any tank that enters or leaves the trigger with isInGrass and broadcasts the change on
 * GameEvent.enterGrassEvent, true on entry and false on exit. Colliders without a Tank component
 * are ignored.
 */
using UnityEngine;
public class GrassGroup : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Tank>() != null)
        {
            other.GetComponent<Tank>().isInGrass = true;
            GameEvent.enterGrassEvent.Invoke(other.GetComponent<Tank>(), true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Tank>() != null)
        {
            other.GetComponent<Tank>().isInGrass = false;
            GameEvent.enterGrassEvent.Invoke(other.GetComponent<Tank>(), false);
        }
    }
}
