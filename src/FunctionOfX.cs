using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Serializable, so segments and the description string are saved with the owning asset or
/// component.
/// </summary>
[Serializable]
public class FunctionOfX
{
	public float Run(float forX)
	{
		return 0.0f;
	}

	public static string MakeFunctionDescriptionString(FunctionOfX.FunctionSegment[] segments)
	{
		return null;
	}

	/// <summary>
	/// Fits Comparison&lt;FunctionSegment&gt;: a negative result puts segA first, positive puts
	/// segB first, zero keeps them equal.
	/// </summary>
	private static int sortSegmentByPower(FunctionOfX.FunctionSegment segA, FunctionOfX.FunctionSegment segB)
	{
		return 0;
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
