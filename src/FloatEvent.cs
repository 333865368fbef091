/*
 * A serializable UnityEvent carrying one float, so listeners can be assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FloatEvent : UnityEvent<float>
{

}
