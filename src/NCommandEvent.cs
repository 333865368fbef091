/*
 * Serializable Unity event with one NodeCommands argument, assignable in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class NCommandEvent : UnityEvent<NodeCommands> {

}
