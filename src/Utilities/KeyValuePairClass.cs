/*
 * Generic key-value pair with private serialized fields, so Unity can store it. Subclasses close
 * its generic type.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyValuePairClass<TKey, TValue>
{
    [SerializeField] private TKey m_key;
    [SerializeField] private TValue m_value;

    public TKey Key
    {
        get => m_key;
        set => m_key = value;
    }

    public TValue Value
    {
        get => m_value;
        set => m_value = value;
    }

    public KeyValuePairClass() { }

    public KeyValuePairClass(TKey key)
    {
        Key = key;
    }

    /// <summary>
    /// Runs the key-only constructor first and then sets Value.
    /// </summary>
    public KeyValuePairClass(TKey key, TValue value) : this(key)
    {
        Value = value;
    }
}
