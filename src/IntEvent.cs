/*
 * A serializable UnityEvent carrying one int, so listeners can be assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class IntEvent : UnityEvent<int>
{

}
