/*
 * Static facade over the UI, backed by one scene instance that holds the system UI and its
 * TextMeshPro labels, while a game controller can register its own canvas. Show and Hide find a
 * menu by name, looking in the game canvas at any depth before the system UI's direct children,
 * and then toggle it or hand off to its UIMove. Labels are matched by GameObject name.
 * ButtonPressed maps button names to menu changes, time scale and game restarts. The instance's
 * Awake must run before any static member is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIController : MonoBehaviour
{
    private static UIController m_instance;

    private static Canvas m_gameCanvas;

    [SerializeField]
    private List<TextMeshProUGUI> m_labels;

    [SerializeField]
    private TMP_FontAsset m_defaultFont;

    private void Awake()
    {
        HyperInput.SetSystemGraphicsRaycaster(GetComponent<GraphicRaycaster>());
        m_instance = this;
        // The serialized list is replaced by every label found under this object, inactive ones
        // included, because the walk follows the transform hierarchy directly.
        m_labels = new List<TextMeshProUGUI>();
        FindLabelsRecursive(transform);

        TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>(true);
        for(int i = 0; i < texts.Length; i ++)
        {
            texts[i].font = m_defaultFont;
        }
    }

    private void FindLabelsRecursive(Transform t)
    {
        TextMeshProUGUI label = t.GetComponent<TextMeshProUGUI>();

        if (label != null)
        {
            m_labels.Add(label);
        }

        for(int i = 0; i < t.childCount; i ++)
        {
            FindLabelsRecursive(t.GetChild(i));
        }
    }

    /// <summary>
    /// Passing null clears the game canvas, so Show and Hide then use the system UI only. Applying
    /// the default font needs this controller's Awake to have run first.
    /// </summary>
    public static void SetGameUI(Canvas canvas)
    {
        m_gameCanvas = canvas;

        if(m_gameCanvas == null)
        {
            return;
        }

        Debug.Log("SetGameUI: " + canvas.name, canvas);

        TextMeshProUGUI[] texts = m_gameCanvas.transform.GetComponentsInChildren<TextMeshProUGUI>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].font = m_instance.m_defaultFont;
        }
    }

    public static void PauseTime()
    {
        Time.timeScale = 0;
    }

    public static void UnPauseTime()
    {
        Time.timeScale = 1;
    }

    public static void Show(string menuName)
    {
        Debug.Log("UIController.Show: " + menuName);
        Transform menuT = null;
        
        if(m_gameCanvas != null)
        {
            menuT = m_instance.FindRecursive(m_gameCanvas.transform, menuName);
        }

        // Transform.Find checks only direct children, so system menus must sit directly under this
        // object.
        Transform systemMenuT = m_instance.transform.Find(menuName);

        // When both hierarchies hold the name, only the game canvas menu is shown.
        if(menuT != null)
        {
            m_instance.ShowRecursive(menuT);
            return;
        }

        if(systemMenuT != null)
        {
            m_instance.ShowRecursive(systemMenuT);
        }
    }

    public void ShowInternal(string menuName)
    {
        Show(menuName);
    }

    public static void Hide(string menuName)
    {
        Debug.Log("UIController.Hide: " + menuName + " Game Canvas: " + m_gameCanvas);
        Transform menuT = null;

        if (m_gameCanvas != null)
        {
            menuT = m_instance.FindRecursive(m_gameCanvas.transform, menuName);
        }

        Transform systemMenuT = m_instance.transform.Find(menuName);

        if (menuT != null)
        {
            Debug.Log("Hiding in Game");
            m_instance.HideRecursive(menuT);
            return;
        }

        if (systemMenuT != null)
        {
            Debug.Log("Hiding in System");
            m_instance.HideRecursive(systemMenuT);
        }
    }

    /// <summary>
    /// Unlike Hide, this searches only this object's direct children and never the game canvas.
    /// </summary>
    public void HideInternal(string menuName)
    {
        Transform t = transform.Find(menuName);
        if(t != null)
        {
            HideRecursive(t); 
        }
    }

    /// <summary>
    /// A UIMove takes over hiding through a coroutine run on this controller. Otherwise
    /// deactivating the object alone hides its whole subtree.
    /// </summary>
    private void HideRecursive(Transform t)
    {
        if (t.GetComponent<UIMove>() != null)
        {
            StartCoroutine(t.GetComponent<UIMove>().HideCoroutine());
            return;
        }

        t.gameObject.SetActive(false);
    }

    /// <summary>
    /// The object and every descendant are activated, so children left inactive become visible too.
    /// Descent stops at any object with a UIMove, which then handles its own showing.
    /// </summary>
    private void ShowRecursive(Transform t)
    {
        t.gameObject.SetActive(true);

        if (t.GetComponent<UIMove>() != null)
        {
            t.GetComponent<UIMove>().Show();
            return;
        }

        for (int i = 0; i < t.childCount; i++)
        {
            ShowRecursive(t.GetChild(i));
        }
    }

    public static void SetLabel(string labelName, string value)
    {
        // Values are uppercased, and every label with the name is updated, so "game over" appears
        // as "GAME OVER" on each matching label.
        value = value.ToUpper();

        for(int i = 0; i < m_instance.m_labels.Count; i ++)
        {
            if(m_instance.m_labels[i].name == labelName)
            {
                m_instance.m_labels[i].text = value;
            }
        }
    }

    /// <summary>
    /// Returns the first label with the name, or null when none matches.
    /// </summary>
    public static TextMeshProUGUI GetLabel(string name)
    {
        for(int i = 0; i < m_instance.m_labels.Count; i ++)
        {
            if(m_instance.m_labels[i].name == name)
            {
                return m_instance.m_labels[i]; 
            }
        }

        return null;
    }

    /// <summary>
    /// Direct children are checked first, then each child's subtree is searched in child order. A
    /// deep match under an earlier child therefore beats one under a later child.
    /// </summary>
    private Transform FindRecursive(Transform t, string childName)
    {
        Transform result = t.Find(childName);

        if (result != null)
        {
            return result;
        }

        for (int i = 0; i < t.childCount; i++)
        {
            Transform r = FindRecursive(t.GetChild(i), childName);

            if (r != null)
            {
                return r;
            }
        }

        return result;
    }

    /// <summary>
    /// Each name is checked on its own; a name matching no branch is only logged.
    /// </summary>
    public static void ButtonPressed(string buttonName)
    {
        Debug.Log("Button pressed: " + buttonName);

        if(buttonName == "ButtonSettings")
        {
            Show("Settings");
            Hide("MainMenu");
        }

        if(buttonName == "ButtonPause")
        {
            Show("MenuPause");
            Hide("InGameUI");
            PauseTime();
        }

        if (buttonName == "ButtonContinue")
        {
            Hide("MenuPause");
            Show("InGameUI");
            UnPauseTime();
        }

        // Time is unpaused before the game continues, undoing the pause set in GameOver.
        if(buttonName == "ButtonContinueAfterGameOver")
        {
            Hide("Summary");
            Show("InGameUI");
            UnPauseTime();
            UIControllerGame.ContinueGame();
        }

        // Both menus are hidden because restart can come from the pause menu or the summary.
        // StartNewGameInternal then shows the main menu and how-to-play screens.
        if (buttonName == "ButtonRestart")
        {
            Hide("MenuPause");
            Hide("Summary");
            UnPauseTime();
            UIControllerGame.RestartGame();
        }
    }
}
