/*
 * A serializable UnityEvent carrying one GameObject, so listeners can be assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class GOEvent : UnityEvent<GameObject>
{

}
