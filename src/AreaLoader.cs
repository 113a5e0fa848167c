/*
 * Tracks which AreaBounds trigger the object stands in. It keeps the current and previous areas,
 * with their neighbours, shown and hides every other area it showed before. Entering a new area
 * moves the old current area to previous and rebuilds the shown set. Leaving the current area
 * swaps the two without rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AreaLoader : MonoBehaviour
{
    private AreaBounds currentArea;
    private AreaBounds previousArea;

    private List<AreaBounds> loadedAreas = new List<AreaBounds>();

    private bool firstLoad = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out AreaBounds trigger) && currentArea != trigger)
        {
            previousArea = currentArea;
            currentArea = trigger;

            if(SpriteDepthOriginManager.Instance)
            {
                SpriteDepthOriginManager.Instance.SetOrigin(currentArea.transform.position);
            }

            CheckAreas();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving the current area while still inside the previous one makes the previous area
        // current again: current B and previous A, then exiting B, gives current A and previous B.
        // The shown set stays as it is until the next enter.
        if (other.TryGetComponent(out AreaBounds trigger) && trigger == currentArea)
        {
            (previousArea, currentArea) = (currentArea, previousArea);
        }
    }

    private void CheckAreas()
    {
        // Every shown area starts out marked for hiding, and the areas that must stay are then
        // struck out, so what remains is the set to hide.
        List<AreaBounds> areasToUnload = new List<AreaBounds>(loadedAreas);
        List<AreaBounds> areasToLoad = new List<AreaBounds>();

        if (currentArea)
        {
            if (!loadedAreas.Contains(currentArea)) areasToLoad.Add(currentArea);

            for (int i = 0; i < currentArea.NeighbourAreas.Length; i++)
            {
                if (!loadedAreas.Contains(currentArea.NeighbourAreas[i])) areasToLoad.Add(currentArea.NeighbourAreas[i]);
            }

            if (areasToUnload.Contains(currentArea)) areasToUnload.Remove(currentArea);

            for (int i = 0; i < currentArea.NeighbourAreas.Length; i++)
            {
                if (areasToUnload.Contains(currentArea.NeighbourAreas[i])) areasToUnload.Remove(currentArea.NeighbourAreas[i]);
            }
        }

        if (previousArea)
        {
            if (!loadedAreas.Contains(previousArea)) areasToLoad.Add(previousArea);

            for (int i = 0; i < previousArea.NeighbourAreas.Length; i++)
            {
                if (!loadedAreas.Contains(previousArea.NeighbourAreas[i])) areasToLoad.Add(previousArea.NeighbourAreas[i]);
            }

            if (areasToUnload.Contains(previousArea)) areasToUnload.Remove(previousArea);

            for (int i = 0; i < previousArea.NeighbourAreas.Length; i++)
            {
                if (areasToUnload.Contains(previousArea.NeighbourAreas[i])) areasToUnload.Remove(previousArea.NeighbourAreas[i]);
            }
        }

        // Example: A and B are shown, and the player enters C, whose neighbour is B, from B, which
        // has no neighbours. C is added and shown, A is removed and hidden, and B stays.
        for (int i = 0, count = areasToLoad.Count; i < count; i++)
        {
            loadedAreas.Add(areasToLoad[i]);
            areasToLoad[i].Show();
        }

        for (int i = 0, count = areasToUnload.Count; i < count; i++)
        {
            loadedAreas.Remove(areasToUnload[i]);
            areasToUnload[i].Hide();
        }
    }
}
