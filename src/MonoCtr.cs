/*
 * Singleton that lets code without its own MonoBehaviour start coroutines; they run on this object
 * and stop along with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MonoCtr : MonoSingleton<MonoCtr>
{
    public void Init()
    {

    }

    public void RunCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
