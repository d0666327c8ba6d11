/*
 * Two lazily created singleton bases. MonoSingleton first looks for an existing T component in the
 * scene. Failing that, it adds T to a GameObject named after the type, creating the object if
 * needed, and keeps it across scene loads. Singleton builds T by reflection through its
 * parameterless non-public constructor on first access to Instance, so subclasses keep that
 * constructor private.
 */
using System;
using System.Reflection;
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;

    protected MonoSingleton()
    {
    }

    /// <summary>
    /// 获取单例模式
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                // With more than one in the scene, this logs and returns the one FindObjectOfType
                // gave, without marking it to survive scene loads.
                if (FindObjectsOfType(typeof(T)).Length > 1)
                {
                    Debug.Log("该类型存在不止一个");
                    return _instance;
                }
                if (_instance == null)
                {
                    string instanceName = typeof(T).Name;
                    GameObject instanceGo = GameObject.Find(instanceName);
                    if (instanceGo == null)
                    {
                        instanceGo = new GameObject(instanceName);
                    }
                    _instance = instanceGo.AddComponent<T>();
                    // Only a created instance is marked here; a found one keeps its scene
                    // lifetime.
                    DontDestroyOnLoad(instanceGo); //保证实例不会被释放
                }
            }
            return _instance;
        }
    }
}



public abstract class Singleton<T> where T : Singleton<T>
{
    private static T _instance;  //定义T类型変量

    protected Singleton()//不能用public
    {
    }


    public static T Instance   //单例入口
    {
        get
        {
            if (_instance == null)
            {
                //访问所有非公有的构造方法
                ConstructorInfo[] ctors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
                //如果返回的数组不为空，C#泛型调用无参的非公有的构造方法
                ConstructorInfo ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);
                // Only non-public constructors are searched, so a T with just a public or a
                // parameterised constructor throws here.
                if (ctor == null)
                {
                    throw new Exception("没有私有的构造方法");
                }
                _instance = ctor.Invoke(null) as T;   //调用运行
            }
            return _instance;
        }
    }
}
