// Stand-in for LeanTween (tween library): tweens advance on the frame loop, reach their target, then call onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return push(gameObject, time, () => fade(gameObject, to));
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return alpha(rectTrans.gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        Transform t = gameObject.transform;
        return push(gameObject, time, () =>
        {
            Vector3 from = t.position, end = new Vector3(to.x, to.y, from.z);
            return r => t.position = Vector3.Lerp(from, end, r);
        });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return push(gameObject, time, () =>
        {
            float from = t.position.x;
            return r => { Vector3 p = t.position; p.x = Mathf.Lerp(from, to, r); t.position = p; };
        });
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return push(gameObject, time, () =>
        {
            float from = t.localPosition.z;
            return r => { Vector3 p = t.localPosition; p.z = Mathf.Lerp(from, to, r); t.localPosition = p; };
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return push(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return r => t.localScale = Vector3.Lerp(from, to, r);
        });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return push(gameObject, time, () => r => callOnUpdate(Mathf.Lerp(from, to, r)));
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return push(gameObject, delayTime, () => r => { }).setOnComplete(callback);
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(d => d.gameObject == gameObject);
    }

    public static void cancelAll()
    {
        tweens.Clear();
    }

    internal static void remove(LTDescr tween)
    {
        tweens.Remove(tween);
    }

    // The driver is a hidden object kept across scenes, made on first use.
    static LTDescr push(GameObject gameObject, float time, Func<Action<float>> begin)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            driver = go.AddComponent<LeanTween>();
            DontDestroyOnLoad(go);
        }
        LTDescr tween = new LTDescr(gameObject, time, begin);
        tweens.Add(tween);
        return tween;
    }

    // Alpha of the object's SpriteRenderer, else of its UI Graphic.
    static Action<float> fade(GameObject gameObject, float to)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Graphic graphic = sprite == null ? gameObject.GetComponent<Graphic>() : null;
        float from = sprite != null ? sprite.color.a : graphic != null ? graphic.color.a : 1f;
        return r =>
        {
            float a = Mathf.Lerp(from, to, r);
            if (sprite != null) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
            else if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, a);
        };
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tweens.Contains(tween)) tween.update();
    }
}
