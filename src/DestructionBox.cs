/*
 * Counts a hit by the car. A collision whose object has a parent tagged Player adds one to that
 * car's destruction count, then the box hides itself.
 */
using UnityEngine;

public class DestructionBox : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.CompareTag("Player"))
        {
            collision.gameObject.transform.parent.GetComponent<SUVStatePattern>().UpdateDistructionCount();
            // Hidden once hit, so each box counts once.
            gameObject.SetActive(false);
        }
    }
}
