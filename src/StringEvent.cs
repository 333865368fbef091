using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A serializable UnityEvent carrying one string, so listeners can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class StringEvent : UnityEvent<string>
{

}
