/*
 * Holds the device's overall, processor, RAM and graphics-RAM scores, along with the iOS and
 * Android benchmark tables. CalculateScores fills the scores by calling SetWildScores and then
 * SetScoresBasedOnRawStats, in that order.
 */
using UnityEngine;

public partial class DeviceAnalyser
{
	#region Static Data

	private static Benchmark[] IOS_BENCHMARKS;
	private static Benchmark[] ANDROID_BENCHMARKS;

	#endregion

	#region Private Fields

	private float _overallScore;
	private float _processorScore;
	private float _ramScore;
	private float _graphicsRamScore;

	#endregion

	#region Properties

	public float _pOverallScore { get { return _overallScore; } }
	public float _pProcessorScore { get { return _processorScore; } }
	public float _pRAMScore { get { return _ramScore; } }
	public float _pGraphicsRAMScore { get { return _graphicsRamScore; } }

	#endregion

	#region Public Functions

	public void CalculateScores()
	{
		SetWildScores();
		SetScoresBasedOnRawStats();
	}
	#endregion

	#region Serialized data structures

	/// <summary>
	/// One benchmark entry pairs a score with a processor count, a system memory figure and a
	/// graphics memory figure.
	/// </summary>
	private class Benchmark
	{
		public int _benchmarkScore;
		public int _numProcessors;
		public int _systemMemory;
		public int _graphicsMemory;
	}

	#endregion

}
