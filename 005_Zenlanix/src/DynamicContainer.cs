// Marks the scene object whose transform holds the pages created at run time (UIScreenCollector, Step get it injected).
using UnityEngine;

public class DynamicContainer : MonoBehaviour
{
}
