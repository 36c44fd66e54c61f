/*
 * Easing curves that map progress in value to a number between start and end. Each curve takes the
 * span end minus start, shapes value, scales the result by the span and adds start.
 * easeInOutBounce builds both its halves from the private easeOutBounce.
 */
using UnityEngine;

/// <summary>
/// Easing between start and end; value runs from 0 (start) to 1 (end).
/// </summary>
public static class Mathfx
{
    public static float linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    /// <summary>
    /// Pulls back past start, then overshoots end and settles.
    /// </summary>
    public static float easeInOutBack(float start, float end, float value)
    {
        // s sets the overshoot. Value is doubled to 0..2: the first half dips below start, and the
        // second half shifts value down by 2 to pass end and settle. For example, value 0.5
        // becomes 1, takes the second branch as -1 and gives start plus half the span.
        float s = 1.70158f * 1.525f;
        end -= start;
        value /= 0.5f;
        if (value < 1)
        {
            return end / 2 * (value * value * ((s + 1) * value - s)) + start;
        }
        value -= 2;
        return end / 2 * (value * value * ((s + 1) * value + s) + 2) + start;
    }

    /// <summary>
    /// Swings around start with a growing amplitude and snaps to end.
    /// </summary>
    public static float easeInElastic(float start, float end, float value)
    {
        end -= start;
        float p = 0.3f;
        // The ends are returned exactly because the decaying sine is not exactly zero at value 0.
        if (value == 0) return start;
        if (value == 1) return start + end;
        float s = p / 4;
        value -= 1;
        return -(end * Mathf.Pow(2, 10 * value) * Mathf.Sin((value - s) * (2 * Mathf.PI) / p)) + start;
    }

    public static float easeInOutBounce(float start, float end, float value)
    {
        end -= start;
        // The first half runs easeOutBounce backwards on doubled progress and mirrors it, so 0.25
        // feeds 0.5 in. The second half adds half the span.
        if (value < 0.5f)
            return (end - easeOutBounce(0, end, 1 - value * 2)) * 0.5f + start;
        return easeOutBounce(0, end, value * 2 - 1) * 0.5f + end * 0.5f + start;
    }

    static float easeOutBounce(float start, float end, float value)
    {
        end -= start;
        // Four parabolas split at 1/2.75, 2/2.75 and 2.5/2.75, each lifted nearer the span. Value
        // 1 gives 7.5625*(0.125/2.75)^2+0.984375 = 1.
        if (value < 1 / 2.75f)
            return end * (7.5625f * value * value) + start;
        if (value < 2 / 2.75f)
        {
            value -= 1.5f / 2.75f;
            return end * (7.5625f * value * value + 0.75f) + start;
        }
        if (value < 2.5f / 2.75f)
        {
            value -= 2.25f / 2.75f;
            return end * (7.5625f * value * value + 0.9375f) + start;
        }
        value -= 2.625f / 2.75f;
        return end * (7.5625f * value * value + 0.984375f) + start;
    }
}
