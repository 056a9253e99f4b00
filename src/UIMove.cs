using System.Collections;
using UnityEngine;

/// <summary>
/// Slides a menu in from an offset to the place it was built at, and out again. Runs on unscaled
/// time, so menus move while the game is frozen.
/// </summary>
public class UIMove : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_hiddenOffset;

    [SerializeField]
    private float m_duration;

    private Vector3 m_shownPosition;

    private void Awake()
    {
        m_shownPosition = transform.localPosition;
    }

    public void Show()
    {
        transform.localPosition = m_shownPosition + m_hiddenOffset;
        StartCoroutine(MoveCoroutine(m_shownPosition));
    }

    /// <summary>
    /// Started by UIController, so it runs on after the menu itself is switched off.
    /// </summary>
    public IEnumerator HideCoroutine()
    {
        IEnumerator move = MoveCoroutine(m_shownPosition + m_hiddenOffset);
        while (move.MoveNext())
        {
            yield return move.Current;
        }

        gameObject.SetActive(false);
    }

    private IEnumerator MoveCoroutine(Vector3 target)
    {
        float timer = 0;
        Vector3 start = transform.localPosition;

        while (timer < m_duration)
        {
            timer += Time.unscaledDeltaTime;
            transform.localPosition = Vector3.Lerp(start, target, timer / m_duration);
            yield return null;
        }

        transform.localPosition = target;
    }
}
