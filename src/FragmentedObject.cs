/*
 * Swaps a whole object for its fragments and animates them flying apart, spinning and rescaling.
 * Awake records each fragment's starting local transform and default end values. Setup can replace
 * those end values with random values drawn from given ranges. SetProgress eases a 0–1 value and
 * interpolates every fragment between its start and end. FragmentAndDestroy ties these together:
 * it randomizes the targets, then a coroutine waits, drives the progress over a duration and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;  // Required for coroutines

public class FragmentedObject : MonoBehaviour 
{
    [SerializeField] private GameObject m_whole;
    [SerializeField] private GameObject[] m_fragments;

    /// <summary>
    /// Start values are captured once in Awake, so later calls to Setup and SetProgress always
    /// interpolate from the pose the fragments had when the object woke.
    /// </summary>
    private Vector3[] m_originalPositions;
    private Vector3[] m_originalScales;
    private Quaternion[] m_originalRotations;

    private Vector3[] m_endRotations;
    private Vector3[] m_endPositions;
    private Vector3[] m_endScales;

    private void Awake()
    {
        m_endPositions = new Vector3[m_fragments.Length];
        m_endRotations = new Vector3[m_fragments.Length];
        m_endScales = new Vector3[m_fragments.Length];

        m_originalPositions = new Vector3[m_fragments.Length];
        m_originalScales = new Vector3[m_fragments.Length];
        m_originalRotations = new Quaternion[m_fragments.Length];

        for (int i = 0; i < m_fragments.Length; i++)
        {
            m_originalPositions[i] = m_fragments[i].transform.localPosition;
            m_originalRotations[i] = m_fragments[i].transform.localRotation;
            m_originalScales[i] = m_fragments[i].transform.localScale;

            // The default end position pushes each fragment outward by doubling its local offset,
            // adds a random unit-sphere jitter and scales the result by 50. Each fragment shrinks
            // to zero and turns by up to 720 degrees per axis. Setup overwrites all three end
            // values.
            m_endPositions[i] = (m_fragments[i].transform.localPosition * 2 + Random.insideUnitSphere) * 50f;
            m_endRotations[i] = Random.insideUnitSphere * 720f;
            m_endScales[i] = Vector3.zero;
        }
    }

    public void SetProgress(float progress)
    {
        progress = Mathf.Clamp(progress, 0, 1);
        // Cosine ease-in-out mapping 0..1 onto 0..1. Input 0 gives 1 - 0.5 - 0.5 = 0, input 0.5
        // gives 1 - 0 - 0.5 = 0.5, and input 1 gives 1 + 0.5 - 0.5 = 1.
        progress = (1 - Mathf.Cos(progress * Mathf.PI) / 2) - 0.5f;

        // At progress 0 the intact object is shown and the parent of the first fragment, used as
        // the fragment container, is hidden. Any larger value reverses this.
        if(progress <= 0)
        {
            m_whole.SetActive(true);
            m_fragments[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_whole.SetActive(false);
            m_fragments[0].transform.parent.gameObject.SetActive(true);
        }

        for (int i = 0; i < m_fragments.Length; i++)
        {
            m_fragments[i].transform.localPosition = Vector3.Lerp(m_originalPositions[i], m_endPositions[i], progress);
            m_fragments[i].transform.localScale = Vector3.Lerp(m_originalScales[i], m_endScales[i], progress);
            // Rotation lerps Euler angles, so large end angles spin several turns.
            m_fragments[i].transform.localRotation = Quaternion.Euler(Vector3.Lerp(m_originalRotations[i].eulerAngles, m_endRotations[i], progress));
        }
    }

    public void Setup(float minEndDistance, float maxEndDistance, float minEndRotation, float maxEndRotation, float minEndScale, float maxEndScale)
    {
        for (int i = 0; i < m_fragments.Length; i++)
        {
            // Same outward push as Awake, but with a random distance multiplier. The end scale
            // becomes a random uniform scale instead of zero.
            m_endPositions[i] = (m_fragments[i].transform.localPosition * 2 + Random.insideUnitSphere) * Random.Range(minEndDistance, maxEndDistance);
            m_endRotations[i] = Random.insideUnitSphere * Random.Range(minEndRotation, maxEndRotation);
            m_endScales[i] = Vector3.one * Random.Range(minEndScale, maxEndScale);
        }
    }

    /// <summary>
    /// Every fragment is activated before its targets are randomized. The animation itself starts
    /// only after the delay, in the coroutine.
    /// </summary>
    public void FragmentAndDestroy(float delay, float duration, float minDistance, float maxDistance, float minRotation, float maxRotation, float minScale, float maxScale)
    {
        for (int i = 0; i < m_fragments.Length; i++)
        {
            m_fragments[i].gameObject.SetActive(true);
        }

        Setup(minDistance, maxDistance, minRotation, maxRotation, minScale, maxScale);

        StartCoroutine(FragmentCoroutine(delay, duration));
    }

    private IEnumerator FragmentCoroutine(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);

        float timer = 0;

        // On the last frame timer can pass duration, and SetProgress clamps the ratio so the
        // fragments end exactly on their targets. Time.deltaTime is scaled, so the animation
        // stalls while Time.timeScale is 0.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            SetProgress(timer / duration);
            yield return null;
        }

        // The GameObject carrying this component is destroyed only once the full duration has
        // elapsed.
        Destroy(gameObject);  // Destroy this GameObject after the coroutine finishes
    }
}
