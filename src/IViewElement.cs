/*
 * Contract for a view element that applies itself to a Unity GameObject.
 */
using UnityEngine;

public interface IViewElement
{
    void Apply(GameObject go);
}
