/*
 * An empty MonoBehaviour that adds no fields or behaviour to its GameObject.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
}
