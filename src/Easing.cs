/*
 * Each curve moves from b at t=0 to b+c at t=d. DoorController passes d=1 and a rate from 0 to 1.
 */
using UnityEngine;

/// <summary>
/// Easing curves: t is the elapsed time, b the start value, c the change and d the duration.
/// </summary>
public class Easing
{
	public static float easeLinear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float easeOutQuad(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	public static float easeInCubic(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t + b;
	}

	public static float easeOutBack(float t, float b, float c, float d)
	{
		const float s = 1.70158f;
		// Shifting t to t/d-1 makes t=0 give b and t=d give b+c, with an overshoot past b+c in
		// between.
		t = t / d - 1f;
		return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
	}

	public static float easeOutBounce(float t, float b, float c, float d)
	{
		t /= d;
		// Four parabolic arcs. At t=d the last one gives 7.5625*(0.125/2.75)²+0.984375 = 1, so the
		// value ends at b+c.
		if (t < 1f / 2.75f)
		{
			return c * (7.5625f * t * t) + b;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	public static float easeInBounce(float t, float b, float c, float d)
	{
		return c - easeOutBounce(d - t, 0f, c, d) + b;
	}
}
