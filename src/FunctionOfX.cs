/*
 * Evaluates a function of x built from serialized segments, each a multiplier times x raised to an
 * integer or float power, and formats it as a readable string.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class FunctionOfX
{
	/// <summary>
	/// The sum over the segments of multiplier * x^power.
	/// </summary>
	public float Run(float forX)
	{
		// For segments 2x^2 and 3x at x = 2, the loop adds 2*4 and then 3*2, giving 14; with no
		// segments the result stays 0.
		returnValue = 0.0f;
		foreach (FunctionOfX.FunctionSegment segment in _segments)
		{
			tempPow = Mathf.Pow(forX, GetPower(segment));
			returnValue += segment._multiplier * tempPow;
		}
		return returnValue;
	}

	/// <summary>
	/// The segments highest power first, e.g. "2x^2 + 3x + 1"; the given array keeps its order.
	/// </summary>
	public static string MakeFunctionDescriptionString(FunctionOfX.FunctionSegment[] segments)
	{
		FunctionOfX.FunctionSegment[] sorted = (FunctionOfX.FunctionSegment[])segments.Clone();
		Array.Sort(sorted, sortSegmentByPower);
		string[] terms = new string[sorted.Length];
		for (int i = 0; i < sorted.Length; i++)
		{
			float power = GetPower(sorted[i]);
			// A power of 0 shows only the multiplier and a power of 1 shows a bare x, so a segment
			// with multiplier 3 and power 1 prints as 3x.
			terms[i] = sorted[i]._multiplier + (power == 0f ? "" : power == 1f ? "x" : "x^" + power);
		}
		return string.Join(" + ", terms);
	}

	private static float GetPower(FunctionOfX.FunctionSegment segment)
	{
		// The float power is used only when _doUsePowerFloat is set; otherwise the integer power
		// is used and the float is ignored.
		return segment._doUsePowerFloat ? segment._powerFloat : segment._powerInt;
	}

	private static int sortSegmentByPower(FunctionOfX.FunctionSegment segA, FunctionOfX.FunctionSegment segB)
	{
		// Higher powers sort first.
		return GetPower(segB).CompareTo(GetPower(segA));
	}

	public FunctionOfX.FunctionSegment[] _segments;

	[FunctionOfXDescription]
	public string _functionDescriptionString;

	private float returnValue;

	private float tempPow;

	private int x;

	private int y;

	[Serializable]
	public class FunctionSegment
	{
		public float _multiplier;

		public int _powerInt;

		public bool _doUsePowerFloat;

		public float _powerFloat;
	}
}
