/*
 * Casts a 1000-unit ray along this object's forward axis each frame. When the first collider hit
 * has tagToUse, it sends messageToSend to that object by name and raises OnHit; blockInput
 * suspends the cast.
 */
using UnityEngine;
using UnityEngine.Events;

public class Raycaster : MonoBehaviour {
    private RaycastHit hit;
    public string tagToUse = "VR_GUI";
    public string messageToSend = "onHit";
    public bool blockInput;
    public UnityEvent OnHit;

    public void toggleInput()
    {
        blockInput = !blockInput;
    }

    // Update is called once per frame
    void Update () {
        // Only the first 100 of the 1000 cast units are drawn.
        Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * 100);
        if (!blockInput && Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1000.0f)) {
            if (hit.transform.CompareTag(tagToUse))
            {
                // Fires every frame the gaze stays on the target.
                hit.transform.SendMessage(messageToSend);
                OnHit.Invoke();
            }
        }
    }
}
