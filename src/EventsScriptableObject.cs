/*
 * A Unity asset, created from the asset menu, that holds a serialized NewEvent list which the
 * Events property reads and replaces.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EventsScriptableObject", menuName = "EventsScriptableObject")]
public class EventsScriptableObject : ScriptableObject
{
    [SerializeField]
    List<NewEvent> events;

    public List<NewEvent> Events { get => events; set => events = value; }
}
