/*
 * Builds Unity AnimationCurves from fixed key tables. Both methods put a key at time 0 holding
 * startValue and a key at time holding endValue. The keys in between sit at fixed fractions of
 * time, and their values are multiples of endValue rather than offsets from startValue.
 */
using UnityEngine;

public static class AnimationCurveHelper
{
    public static AnimationCurve CreateBounceCurve(float startValue, float endValue, float time)
    {
        AnimationCurve animationCurve = new AnimationCurve();
        animationCurve.AddKey(new Keyframe(0, startValue));
        // Overshoots and then settles with shrinking swings. For endValue 10 and time 2 the keys
        // are 12.3 at 0.75, 8.7 at 1.1, 10.5 at 1.4, 9.45 at 1.65 and 10.1 at 1.9.
        animationCurve.AddKey(new Keyframe(time * 0.375f, endValue * 1.23f));
        animationCurve.AddKey(new Keyframe(time * 0.55f, endValue * 0.87f));
        animationCurve.AddKey(new Keyframe(time * 0.7f, endValue * 1.05f));
        animationCurve.AddKey(new Keyframe(time * 0.825f, endValue * 0.945f));
        animationCurve.AddKey(new Keyframe(time * 0.95f, endValue * 1.01f));
        animationCurve.AddKey(new Keyframe(time, endValue));
        return animationCurve;
    }
    
    public static AnimationCurve CreateOutDelayedCurve(float startValue, float endValue, float time)
    {
        AnimationCurve animationCurve = new AnimationCurve();
        animationCurve.AddKey(new Keyframe(0, startValue));
        // Holds about 7 percent above endValue until 0.3 of time, drops to 0.55 times endValue at
        // 0.46, then climbs to endValue.
        animationCurve.AddKey(new Keyframe(time * 0.125f, endValue * 1.07f));
        animationCurve.AddKey(new Keyframe(time * 0.225f, endValue * 1.07f));
        animationCurve.AddKey(new Keyframe(time * 0.30f, endValue * 1.06f));
        animationCurve.AddKey(new Keyframe(time * 0.46f, endValue * 0.55f));
        animationCurve.AddKey(new Keyframe(time, endValue));
        return animationCurve;
    }
}
