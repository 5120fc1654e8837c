/*
 * At start, puts this object's particle renderer on the Foreground sorting layer with sorting
 * order 1.
 */
using UnityEngine;

public class ParticleSortLayerScript : MonoBehaviour
{
    void Start()
    {
        particleSystem.renderer.sortingLayerName = "Foreground";
        particleSystem.renderer.sortingOrder = 1;
    }
}
