/*
 * Puts the spawned car into its airborne state when a collider whose parent is tagged Player
 * enters this trigger.
 */
using UnityEngine;

public class JumpTrigger : MonoBehaviour
{
    private SUVStatePattern suvState;
    private void OnEnable()
    {
        GameManager.OnPlayerSpawned += OnPlayerSpawned;
    }
    private void OnDisable()
    {
        GameManager.OnPlayerSpawned -= OnPlayerSpawned;

    }
    private void OnPlayerSpawned(GameObject obj)
    {
        // Looked up again on each spawn, so the reference follows the newest car.
        suvState = FindObjectOfType<SUVStatePattern>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.CompareTag("Player"))
        {
            suvState.carControl.enabled = false;
            suvState.CarRigidbody.angularDrag = 0;
            suvState.currentState.ToAirBorn();

        }

    }
}
