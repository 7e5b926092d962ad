using UnityEngine;

public partial class DeviceAnalyser
{
	#region Constants

	/// <summary>
	/// The score of a device that no table covers (editor, desktop, web), which is taken as strong.
	/// </summary>
	private const float WILD_SCORE = 1000f;

	#endregion

	#region Static Data

	/// <summary>
	/// Each row holds the least that a device needs for its score, weakest first. FidelityFacade
	/// counts a score of 750 or less as low fidelity.
	/// </summary>
	static DeviceAnalyser()
	{
		IOS_BENCHMARKS = new Benchmark[]
		{
			Row( 250, 1, 512, 128 ),
			Row( 500, 2, 1024, 256 ),
			Row( 750, 2, 2048, 512 ),
			Row( 1000, 6, 3072, 1024 ),
			Row( 1250, 6, 4096, 2048 ),
		};
		ANDROID_BENCHMARKS = new Benchmark[]
		{
			Row( 250, 1, 512, 128 ),
			Row( 500, 2, 1024, 256 ),
			Row( 750, 4, 2048, 512 ),
			Row( 1000, 8, 3072, 1024 ),
			Row( 1250, 8, 6144, 2048 ),
		};
	}

	#endregion

	#region Private Functions

	private static Benchmark Row( int score, int numProcessors, int systemMemory, int graphicsMemory )
	{
		return new Benchmark { _benchmarkScore = score, _numProcessors = numProcessors, _systemMemory = systemMemory, _graphicsMemory = graphicsMemory };
	}

	private void SetWildScores()
	{
		_processorScore = WILD_SCORE;
		_ramScore = WILD_SCORE;
		_graphicsRamScore = WILD_SCORE;
		_overallScore = WILD_SCORE;
	}

	/// <summary>
	/// On a phone each stat scores as the best table row it meets (0 below the first row), and the
	/// device is as strong as its weakest stat.
	/// </summary>
	private void SetScoresBasedOnRawStats()
	{
		Benchmark[] table = Application.platform == RuntimePlatform.IPhonePlayer ? IOS_BENCHMARKS
			: Application.platform == RuntimePlatform.Android ? ANDROID_BENCHMARKS : null;
		if( table == null )
		{
			return;
		}
		_processorScore = 0f;
		_ramScore = 0f;
		_graphicsRamScore = 0f;
		foreach( Benchmark row in table )
		{
			if( SystemInfo.processorCount >= row._numProcessors )
			{
				_processorScore = Mathf.Max( _processorScore, row._benchmarkScore );
			}
			if( SystemInfo.systemMemorySize >= row._systemMemory )
			{
				_ramScore = Mathf.Max( _ramScore, row._benchmarkScore );
			}
			if( SystemInfo.graphicsMemorySize >= row._graphicsMemory )
			{
				_graphicsRamScore = Mathf.Max( _graphicsRamScore, row._benchmarkScore );
			}
		}
		_overallScore = Mathf.Min( _processorScore, Mathf.Min( _ramScore, _graphicsRamScore ) );
	}

	#endregion
}
