/*
 * Destroys its GameObject Delay seconds after Start when IsStartDelay is set, and at once whenever
 * DestroyMe is called.
 */
using UnityEngine;
using System.Collections;

public class DestroyBase : MonoBehaviour
{
    public int Type;
    public float Delay;
    public bool IsTimeScale;
    public bool IsStartDelay;

    void Start()
    {
        if (IsStartDelay)
        {
            StartCoroutine(DelayDestroy());
        }
    }

    void Update()
    {

    }

    IEnumerator DelayDestroy()
    {
        // With IsTimeScale the wait follows Time.timeScale; otherwise it counts real seconds.
        if (IsTimeScale)
        {
            yield return new WaitForSeconds(Delay);
        }
        else
        {
            yield return GameHelper.Init.WaitForRealSeconds(Delay);
        }
        DestroyMe();
    }

    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}
