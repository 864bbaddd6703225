/*
 * Contract for objects that are picked up and dropped, exposing their Transform and highlighted
 * GridLocations.
 */
using UnityEngine;

public interface ITouchable
{
    bool pickedUp { get; set; }
    Transform GetTransform();
    void Pickup();
    void Drop();
    GridLocation[] GetHighlighted();
}
