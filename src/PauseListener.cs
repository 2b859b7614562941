/*
 * Reads the key named Pause every frame without using the result.
 */
using UnityEngine;

public class PauseListener : MonoBehaviour
{
    void Update()
    {
        Input.GetKey("Pause");
    }
}
