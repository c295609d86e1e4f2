/*
 * Gives a button a pressed look by shifting its children. Awake records each child's local y by
 * instance ID and wires pointer down and pointer up through the required EventTrigger. Pointer
 * down moves every child not listed in excludeTransforms 3 units down; pointer up and each enable
 * put all children back at their recorded y.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class UI_Push_Button : MonoBehaviour
{
    public Transform[] excludeTransforms;

    EventTrigger et;
    private Transform origPos;

    Dictionary<int, float> elements = new Dictionary<int, float>();

    public void Awake()
    {
        et = GetComponent<EventTrigger>();
        var pointerDown = new EventTrigger.Entry();
        pointerDown.eventID = EventTriggerType.PointerDown;
        pointerDown.callback.AddListener( ( eventData ) => { OnPushButton(); } );
        var pointerUp = new EventTrigger.Entry();
        pointerUp.eventID = EventTriggerType.PointerUp;
        pointerUp.callback.AddListener( ( eventData ) => { OnFinishPushButton(); } );
        et.triggers.Add( pointerDown );
        et.triggers.Add( pointerUp );

        for ( int i = 0; i < transform.childCount; i++ )
        {
            var t = transform.GetChild( i ).transform;
            // All children must exist by the time Awake runs; a child added later has no entry,
            // and the lookups below throw KeyNotFoundException.
            elements.Add( t.GetInstanceID(), t.localPosition.y );
        }
    }
    void OnEnable()
    {
        for ( int i = 0; i < transform.childCount; i++ )
        {
            var t = transform.GetChild( i ).transform;
            // Only y was recorded, so z is set to 0 rather than restored.
            t.localPosition = new Vector3 ( t.localPosition.x, elements[t.GetInstanceID()], 0 );
        }
    }
    public void OnPushButton()
    {
        for ( int i = 0; i < transform.childCount; i++ )
        {
            bool excluded = false;
            for ( int k = 0; k < excludeTransforms.Length; k++ )
            {
                if ( excludeTransforms[k] == transform.GetChild( i ).transform )
                {
                    excluded = true;
                    break;
                }
            }
            if ( excluded )
                continue;
            // Translate works in local space by default, so each child moves along its own down
            // axis.
            transform.GetChild( i ).Translate( Vector2.down * 3f );
        }
    }

    public void OnFinishPushButton()
    {
        for ( int i = 0; i < transform.childCount; i++ )
        {
            var t = transform.GetChild( i ).transform;
            t.localPosition = new Vector3 ( t.localPosition.x, elements[t.GetInstanceID()], 0 );
        }
    }
}
