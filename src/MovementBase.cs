/*
 * Base for movement components, holding a CurrentSpeed that subclasses such as PlayerController
 * write.
 */
using UnityEngine;

public class MovementBase : MonoBehaviour
{
    [HideInInspector]
    public float CurrentSpeed;
}
