/*
 * Lazily created singleton that runs delayed callbacks as coroutines; the first access to It
 * creates a GameObject that survives scene loads, so pending delays keep running across scene
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 协程唤起器
/// </summary>
public class IEHelp : MonoBehaviour
{
    private static IEHelp _it;
    public static IEHelp It
    {
        get
        {
            if (_it == null)
            {
                _it = new GameObject("IEHelp").AddComponent<IEHelp>();
            }
            return _it;
        }
    }

    /// <summary>
    /// 延迟执行事件
    /// </summary>
    public void DelayRunAction(float timer, UnityAction act)
    {
        StartCoroutine(DelayRunActionIE(timer, act));
    }

    private IEnumerator DelayRunActionIE(float timer, UnityAction act)
    {
        yield return new WaitForSeconds(timer);
        act.Invoke();
    }

    private void Awake()
    {
        // Awake runs inside AddComponent, so the object is already kept across loads when It
        // returns it.
        DontDestroyOnLoad(gameObject);
    }

}
