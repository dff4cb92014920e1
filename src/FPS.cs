using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using Process = System.Diagnostics.Process;

public class FPS : MonoBehaviour
{
	public static FPS instance;

	/// <summary>
	/// Seconds per averaging window; the display refreshes once per window.
	/// </summary>
	private float updateInterval = 1.0f;
	
	private float accum;
	private int frames;
	private float timeleft;
	
	private int fps;
	public static string format;

    private Process currentProcess;
    private int memory;
    private int sampleCount;
    private int sampleSum;

    /// <summary>
    /// Starts high so the first sample always becomes the minimum.
    /// </summary>
    private int minFPS = 1000;
    private int maxFPS;

    //refs
    private Text _fpsTextUi;

    private void Awake()
    {
        instance = this;

        _fpsTextUi = GetComponent<Text>();
    }

    // Use this for initialization
    void Start ()
	{
		timeleft = updateInterval;
        currentProcess = Process.GetCurrentProcess();
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Sums instantaneous frame rates in real time, so slow motion and pauses leave them as
		// they are.
		accum += 1.0f / Time.unscaledDeltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			fps = (int)(accum / frames);
            sampleCount++;
            sampleSum += fps;

            minFPS = Mathf.Min(minFPS, fps);
            maxFPS = Mathf.Max(maxFPS, fps);

            // Working set in decimal megabytes, e.g. 250,000,000 bytes gives 250.
            memory = (int)((currentProcess.WorkingSet64 / 1000.0f) / 1000);

			format = string.Format("(Curr:{0} Min:{4} Max:{5}) FPS, {1}MB, {2}MB, {3}MB", 
			                       fps, SystemInfo.graphicsMemorySize, SystemInfo.systemMemorySize, memory, minFPS, maxFPS);
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;

            if (_fpsTextUi)
            {
                _fpsTextUi.text = "FPS: " + fps;
            }

        }
	}

	public float GetFPS()
	{
		return fps;
	}
}
