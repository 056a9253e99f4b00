// Stand-in for the Unity UI packages (uGUI, EventSystems, Events, TextMeshPro), the namespaces that
// src/ only names in using lines, and the Taptic haptics plugin, which prints each call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_listeners.Add(call);

        public void Invoke() => m_listeners.ForEach(call => call());
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() { current = this; }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Adds each active, enabled Image under this canvas whose rectangle holds the pointer.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Unlike Unity's GraphicRaycaster, which hits any Graphic with raycastTarget set and
            // sorts hits front to back, this tests only Images, in child order, each as a box
            // centred on its position with sizeDelta as its size, ignoring pivot, anchors and
            // scale.
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                if (image.enabled && image.transform is RectTransform rect
                    && Math.Abs(eventData.position.x - rect.position.x) <= rect.sizeDelta.x / 2
                    && Math.Abs(eventData.position.y - rect.position.y) <= rect.sizeDelta.y / 2)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = image.gameObject });
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Experimental.GlobalIllumination
{
    public static class Lightmapping { }
}

namespace DG.Tweening
{
    public static class DOTween { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_FontAsset : Object { }

    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField] string m_text = "";

        public string text { get { return m_text; } set { m_text = value; } }

        public TMP_FontAsset font { get; set; }
    }
}

/// <summary>The phone haptics plugin: each call prints [haptic] NAME.</summary>
public static class Taptic
{
    public static void Warning() => Print("Warning");
    public static void Failure() => Print("Failure");
    public static void Success() => Print("Success");
    public static void Light() => Print("Light");
    public static void Medium() => Print("Medium");
    public static void Heavy() => Print("Heavy");
    public static void Selection() => Print("Selection");

    static void Print(string name) => UnityEngine.Engine.Out.WriteLine("[haptic] " + name);
}
