// Stands in for LeanTween: alpha, move and value tweens with easing, manual time and on-complete, stepped by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The easing curves.</summary>
public enum LeanTweenType
{
    /// <summary>Constant speed (the default).</summary>
    linear,
    /// <summary>Starts fast, slows down.</summary>
    easeOutQuad,
    /// <summary>Starts slow, speeds up.</summary>
    easeInQuad,
}

/// <summary>
/// Starts tweens and steps them. The tweens are stepped by a LeanTween component on an object
/// made with the first tween and kept across scenes; the frame loop calls its Update. A tween
/// whose object is destroyed is dropped without completing.
/// </summary>
public class LeanTween : MonoBehaviour
{
    /// <summary>The seconds a frame advances the tweens that use manual time; the game sets it every frame.</summary>
    public static float dtManual;

    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;

    /// <summary>Fades the object's SpriteRenderer from its alpha now to the given one.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
        float from = renderer != null ? renderer.color.a : 1f;
        return Add(gameObject, from, to, time, value =>
        {
            if (renderer != null)
            {
                Color color = renderer.color;
                color.a = value;
                renderer.color = color;
            }
        });
    }

    /// <summary>Fades the UI graphic (Image, RawImage, Text) on the RectTransform from its alpha now to the given one.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Graphic graphic = rectTransform.GetComponent<Graphic>();
        float from = graphic != null ? graphic.color.a : 1f;
        return Add(rectTransform.gameObject, from, to, time, value =>
        {
            if (graphic != null)
            {
                Color color = graphic.color;
                color.a = value;
                graphic.color = color;
            }
        });
    }

    /// <summary>Moves the object's world position from where it is now to the given one.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.position;
        return Add(gameObject, 0f, 1f, time, value => transform.position = from + (to - from) * value);
    }

    /// <summary>Hands onUpdate each frame's value between from and to; tied to the object's life.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        return Add(gameObject, from, to, time, onUpdate);
    }

    private static LTDescr Add(GameObject gameObject, float from, float to, float time, Action<float> apply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr(gameObject, from, to, time, apply);
        tweens.Add(tween);
        return tween;
    }

    /// <summary>Steps the tweens present at the start of the frame; those started meanwhile begin next frame.</summary>
    private void Update()
    {
        int count = tweens.Count;
        for (int i = 0; i < count; i++)
        {
            tweens[i].Step(Time.deltaTime, dtManual);
        }
        tweens.RemoveAll(tween => tween.Done);
    }
}

/// <summary>One tween, set up by chaining its setters.</summary>
public class LTDescr
{
    private readonly GameObject target;
    private readonly float from;
    private readonly float to;
    private readonly float time;
    private readonly Action<float> apply;
    private float passed;
    private LeanTweenType ease = LeanTweenType.linear;
    private bool useManualTime;
    private Action onComplete;

    internal LTDescr(GameObject target, float from, float to, float time, Action<float> apply)
    {
        this.target = target;
        this.from = from;
        this.to = to;
        this.time = time;
        this.apply = apply;
    }

    internal bool Done { get; private set; }

    /// <summary>Sets the easing curve.</summary>
    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>Advances by LeanTween.dtManual instead of the frame's scaled time.</summary>
    public LTDescr setUseManualTime(bool useManualTime)
    {
        this.useManualTime = useManualTime;
        return this;
    }

    /// <summary>Called once the tween has reached its end value.</summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    internal void Step(float deltaTime, float manualDeltaTime)
    {
        if (target == null)
        {
            Done = true;
            return;
        }
        passed += useManualTime ? manualDeltaTime : deltaTime;
        float ratio = time <= 0f ? 1f : Mathf.Min(passed / time, 1f);
        float eased = ease == LeanTweenType.easeOutQuad ? -ratio * (ratio - 2f)
            : ease == LeanTweenType.easeInQuad ? ratio * ratio
            : ratio;
        apply(from + (to - from) * eased);
        if (ratio >= 1f)
        {
            Done = true;
            onComplete?.Invoke();
        }
    }
}
