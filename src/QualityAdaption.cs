using UnityEngine;

/// <summary>
/// Adapts the graphics quality to the device while the game runs: a throw played at a low frame
/// rate lowers the quality one level, a smooth one raises it one level. The level reached is kept
/// for the next rounds and runs.
/// </summary>
public class QualityAdaption : MonoBehaviour
{
	private const string PREFS_KEY_QUALITY_LEVEL = "quality_level";

	/// <summary>
	/// Below this many frames a second the quality goes down.
	/// </summary>
	private const float LOW_FRAME_RATE = 20f;

	/// <summary>
	/// Above this many frames a second the quality goes up.
	/// </summary>
	private const float HIGH_FRAME_RATE = 28f;

	private int FramesSinceStep;

	private float StepStartTime;

	/// <summary>
	/// Applies the level kept from earlier steps and starts measuring.
	/// </summary>
	public void SetQualityToCurrentValue()
	{
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt(PREFS_KEY_QUALITY_LEVEL, QualitySettings.GetQualityLevel()));
		FramesSinceStep = 0;
		StepStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Measures the frame rate since the last step and moves the quality one level if needed.
	/// </summary>
	public void RunStep()
	{
		float elapsed = Time.realtimeSinceStartup - StepStartTime;
		if (elapsed > 0 && FramesSinceStep > 0)
		{
			float frameRate = FramesSinceStep / elapsed;
			int level = QualitySettings.GetQualityLevel();
			if (frameRate < LOW_FRAME_RATE && level > 0)
			{
				level--;
			}
			else if (frameRate > HIGH_FRAME_RATE && level < QualitySettings.names.Length - 1)
			{
				level++;
			}
			QualitySettings.SetQualityLevel(level);
			PlayerPrefs.SetInt(PREFS_KEY_QUALITY_LEVEL, level);
			PlayerPrefs.Save();
		}
		FramesSinceStep = 0;
		StepStartTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		FramesSinceStep++;
	}
}
