/*
 * Exposes the shadow object that belongs to an airborne object.
 */
using UnityEngine;

public interface IAirObject {
    GameObject GetShadow();
}
