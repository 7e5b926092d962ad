/*
 * Stateless: each call clamps its input and evaluates one closed-form curve, with LINEAR and any
 * unlisted value falling to the default.
 */
using UnityEngine;

/// <summary>
/// Easing curves over a normalised time: Ease maps t in [0, 1] to the eased progress.
/// </summary>
public static class Easing
{
    public enum EaseType
    {
        LINEAR,
        QUAD_IN,
        QUAD_OUT,
        QUAD_IN_OUT,
        CUBIC_IN,
        CUBIC_OUT,
        CUBIC_IN_OUT,
        SINE_IN_OUT,
        BACK_OUT
    }

    public static float Ease(EaseType type, float t)
    {
        // Clamping makes t = 1.5 act as 1, so every curve returns 0 below zero and 1 above one.
        t = Mathf.Clamp01(t);
        switch (type)
        {
            case EaseType.QUAD_IN: return t * t;
            case EaseType.QUAD_OUT: return t * (2f - t);
            case EaseType.QUAD_IN_OUT: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.CUBIC_IN: return t * t * t;
            case EaseType.CUBIC_OUT: return 1f + (t - 1f) * (t - 1f) * (t - 1f);
            case EaseType.CUBIC_IN_OUT: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
            case EaseType.SINE_IN_OUT: return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
            case EaseType.BACK_OUT:
                const float overshoot = 1.70158f;
                float u = t - 1f;
                // BACK_OUT overshoots before settling: t = 0.8 gives u = -0.2 and 1 + 0.04 ×
                // 1.1613 ≈ 1.046, yet t = 1 gives exactly 1.
                return 1f + u * u * ((overshoot + 1f) * u + overshoot);
            default: return t;
        }
    }
}
