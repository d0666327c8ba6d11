/*
 * Makes a grass patch half transparent while the player is inside its trigger, and restores full
 * opacity on exit and when the game restarts. Renderer.material gives each object its own material
 * instance, so only this patch fades.
 */
using UnityEngine;

public class Grass : MonoBehaviour
{

    private void Start()
    {
        GameEvent.gameRestarEvent.AddListener(OnRestartGame);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GetComponent<Renderer>().material.color = new Color(1,1,1,0.5f);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
           GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        }
    }

    private void OnRestartGame()
    {
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
    }

    private void OnDestroy()
    {
        GameEvent.gameRestarEvent.RemoveListener(OnRestartGame);
    }
}
