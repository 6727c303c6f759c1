/*
 * Coroutines that move a RectTransform's anchored Y position while keeping X, using unscaled time
 * so they keep running when Time.timeScale is 0. Lerp and NonLinearLerp (SmoothStep-eased) tween
 * from start to end over duration, then snap to end. NonLinearLerpWithVelocity glides by a
 * decaying velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnchorLerp
{
	public IEnumerator Lerp(float start, float end, float duration, RectTransform target)
	{
		_elapsedTime = 0f;
		while(_elapsedTime < duration)
		{
			_elapsedTime += Time.unscaledDeltaTime;
			target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.Lerp(start, end, _elapsedTime / duration));
			yield return null;
		}

		// Final snap to end; with duration 0 or less the loop never runs and the target jumps
		// straight here.
		target.anchoredPosition = new Vector2(target.anchoredPosition.x, end);
	}

	public IEnumerator NonLinearLerp(float start, float end, float duration, RectTransform target)
	{
		_elapsedTime = 0f;
		while (_elapsedTime < duration)
		{
			_elapsedTime += Time.unscaledDeltaTime;
			target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.Lerp(start, end, Mathf.SmoothStep(0, 1, _elapsedTime / duration)));
			yield return null;
		}
		target.anchoredPosition = new Vector2(target.anchoredPosition.x, end);
	}

	public IEnumerator NonLinearLerpWithVelocity(float velocity, float decelerationRate, RectTransform target, float upperBound, float lowerBound)
	{
		// Runs while speed stays above 3 units per frame and y stays strictly between upperBound
		// (the smaller value) and lowerBound (the larger).
		while (Mathf.Abs(velocity) > 3 && target.anchoredPosition.y < lowerBound && target.anchoredPosition.y > upperBound)
		{
			// Decay is scaled by frame time, so at rate 0.1 velocity falls to 10% per second; a
			// 0.5 s frame multiplies it by about 0.316.
			velocity *= Mathf.Pow(decelerationRate, Time.unscaledDeltaTime);
			target.anchoredPosition = new Vector2(target.anchoredPosition.x, target.anchoredPosition.y + velocity);
			yield return null;
		}
	}

	/// <summary>
	/// Reset at the start of each tween and shared by the tweens of one instance.
	/// </summary>
	private float _elapsedTime = 0f;
}
