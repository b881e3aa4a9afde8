/*
 * Turns per-frame detections into one steady-detection event. For each code it records when it was
 * first and last seen, and it publishes OnZapcodeDetectedSteady once a code has been seen for
 * longer than the threshold in seconds. A code unseen for over 0.25 seconds is dropped and has to
 * start over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SteadyZapcodeDetector
{
	private class DetectedCode
	{
		public ulong Code;
		public float FirstSeen;
		public float LastSeen;
	}

	private List<DetectedCode> _detectedCodes = new List<DetectedCode>();
	private float _threshold;

	private HZViewEventBus _viewBus;

	public SteadyZapcodeDetector(float timeThreshold, HZViewEventBus viewBus)
	{
		_threshold = timeThreshold;
		_viewBus = viewBus;
		_viewBus.OnZapcodeDetectedInFrame.Subscribe(RegisterDetectedZapcode);
	}

	private bool GetDetectedCode(ulong code, out DetectedCode detected)
	{
		detected = null;
		foreach (DetectedCode dc in _detectedCodes)
		{
			if (dc.Code == code)
			{
				detected = dc;
			}
		}
		return (detected != null);
	}

	private void RegisterDetectedZapcode(ulong code)
	{
		for (int i = 0; i < _detectedCodes.Count; i++)
		{
			// Drops codes not seen within the last 0.25 s; the i-- keeps the index on the element
			// that moves into the removed slot.
			if (_detectedCodes[i].LastSeen + 0.25f < Time.time)
			{
				_detectedCodes.RemoveAt(i--);
			}
		}

		DetectedCode detected;
		if (!GetDetectedCode(code, out detected))
		{
			detected = new DetectedCode()
			{
				Code = code,
				FirstSeen = Time.time
			};
			_detectedCodes.Add(detected);
		}
		detected.LastSeen = Time.time;

		// With a threshold of 1.0, a code first seen at 10.0 s and seen every frame after that
		// publishes at its first sighting after 11.0 s. The list is then cleared, so the code
		// needs another full second before it publishes again.
		if (detected.LastSeen - detected.FirstSeen > _threshold)
		{
			_detectedCodes.Clear();
			_viewBus.OnZapcodeDetectedSteady.Publish(code);
		}
	}
}
