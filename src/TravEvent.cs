/*
 * Serializable Unity event with one GeoTraveller argument, raised by GeoNode on arrival and
 * departure.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TravEvent : UnityEvent<GeoTraveller> { }
