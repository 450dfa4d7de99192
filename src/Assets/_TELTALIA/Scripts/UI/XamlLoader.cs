/*
 * Holds an inspector-set array of preloaded XAML assets, plus an attribute that takes a Type and
 * stores nothing.
 */
using System;
using UnityEngine;

public class XamlResources : MonoBehaviour
{
    public NoesisXaml[] preloadedXamls;

    void Start()
    {
    }

    void Update()
    {
    }
}

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
