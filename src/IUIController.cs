/*
 * Contract for controllers that hold a selected GameObject and answer back-out button and
 * points-visibility queries.
 */
using UnityEngine;

public interface IUIController
{
    GameObject GetSelection();
    void Select(GameObject selection);
    void Deselect(GameObject check, bool ignoreEquality = false);
    void DestroySelection();
    bool UseCustomBackoutButton();
    bool HasPointsVisible();
}
