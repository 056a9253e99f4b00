/*
 * An empty component type that defines no data or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class UIButton : MonoBehaviour
{
}
