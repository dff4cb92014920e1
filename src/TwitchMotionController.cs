/*
 * Makes an object drift restlessly around its start position. A coroutine picks a new target at
 * set intervals, and Update steers toward that target with a capped, accelerating per-axis
 * velocity. The two share _targetPosition: the coroutine writes it and MoveObject reads it. Timing
 * uses unscaled time, so the motion continues while Time.timeScale is 0. Gizmos can show the reach
 * box and the original, starting and target points.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TwitchMotionController : MonoBehaviour
{
	/// <summary>
	/// These are half-extents of the reach box around the original position along x, y and z. A
	/// value of zero turns that axis off.
	/// </summary>
	[Range(0.0f, 100.0f), SerializeField]
	private float _maxWidthDelta;
	[Range(0.0f, 100.0f), SerializeField]
	private float _maxHeightDelta = 1.0f;
	[Range(0.0f, 100.0f), SerializeField]
	private float _maxDepthDelta = 2.0f;
	
	/// <summary>
	/// This is the fraction of the way toward the random point that the target is set. With 0.05, a
	/// point 2 units away gives a target 0.1 units away.
	/// </summary>
	[Range(0.0f, 1.0f), SerializeField]
	private float _maxMoveReachRatio = 0.05f;
	/// <summary>
	/// The acceleration is scaled by unscaled delta time, but the speed is added to the position
	/// once per frame. The speed is therefore a per-frame step, capped by _maxLerpingSpeed.
	/// </summary>
	[Range(0.0f, 0.01f), SerializeField]
	private float _lerpingAcceleration = 0.001f;
	[Range(0.0f, 0.2f), SerializeField]
	private float _maxLerpingSpeed = 0.001f;
	[Range(0.0f, 5.0f), SerializeField]
	private float _positionUpdateDelay = 1.0f;

	[SerializeField]
	private bool _drawDebug = false;
	
	private Vector3 _lerpingSpeed = Vector3.zero;
	
	private Vector3 _originalPosition;
	private Vector3 _startingPosition;
	private Vector3 _targetPosition;
	
	private float _runningTime = 0.0f;
	
	private void Start()
	{
		_originalPosition = transform.position;
		
		_startingPosition = transform.position;
		_targetPosition = transform.position;
		
		StartCoroutine(SelectNewPositionCoroutine());
	}

	private void Update()
	{
		MoveObject();
	}
	
	private void MoveObject()
	{
		var difference = _targetPosition - transform.position;

		// A difference of exactly zero counts as negative. Because the speed only reverses
		// gradually, the object can pass the target and swing back around it.
		var signX = (difference.x > 0.0f) ? 1 : -1;
		var signY = (difference.y > 0.0f) ? 1 : -1;
		var signZ = (difference.z > 0.0f) ? 1 : -1;
		
		var newPosition = transform.position;
		
		if(_maxWidthDelta > 0.0f)
		{
			// With the default acceleration of 0.001 and a 0.016 s frame, the speed changes by
			// 0.000016 per frame. It reaches the 0.001 cap after about 62 frames.
			_lerpingSpeed.x = Mathf.Clamp(_lerpingSpeed.x + _lerpingAcceleration * signX * Time.unscaledDeltaTime, -_maxLerpingSpeed, _maxLerpingSpeed);
		}
		else
		{
			_lerpingSpeed.x = 0.0f;
			// A disabled axis is pinned to the original coordinate every frame, with no speed.
			newPosition.x = _originalPosition.x;
		}
		
		if(_maxHeightDelta > 0.0f)
		{
			_lerpingSpeed.y =  Mathf.Clamp(_lerpingSpeed.y + _lerpingAcceleration * signY * Time.unscaledDeltaTime, -_maxLerpingSpeed, _maxLerpingSpeed);
		}
		else
		{
			_lerpingSpeed.y = 0.0f;
			newPosition.y = _originalPosition.y;
		}
		
		if(_maxDepthDelta > 0.0f)
		{
			_lerpingSpeed.z = Mathf.Clamp(_lerpingSpeed.z + _lerpingAcceleration * signZ * Time.unscaledDeltaTime, -_maxLerpingSpeed, _maxLerpingSpeed);
		}
		else
		{
			_lerpingSpeed.z = 0.0f;
			newPosition.z = _originalPosition.z;
		}

		newPosition += _lerpingSpeed;
		
		transform.position = newPosition;
	}
	
	private IEnumerator SelectNewPositionCoroutine()
	{
		while(true)
		{
			_startingPosition = transform.position;
			
			var newPosition = _startingPosition;
			
			// Random.Range already stays within plus or minus the delta, so the clamp keeps the
			// point inside the reach box.
			newPosition.x = Mathf.Clamp(_originalPosition.x + UnityEngine.Random.Range(-_maxWidthDelta, _maxWidthDelta), _originalPosition.x - _maxWidthDelta, _originalPosition.x + _maxWidthDelta);
			newPosition.y = Mathf.Clamp(_originalPosition.y + UnityEngine.Random.Range(-_maxHeightDelta, _maxHeightDelta), _originalPosition.y - _maxHeightDelta, _originalPosition.y + _maxHeightDelta);
			newPosition.z = Mathf.Clamp(_originalPosition.z + UnityEngine.Random.Range(-_maxDepthDelta, _maxDepthDelta), _originalPosition.z - _maxDepthDelta, _originalPosition.z + _maxDepthDelta);
			
			_targetPosition = _startingPosition + (newPosition - _startingPosition) * _maxMoveReachRatio;
			
			// Counting unscaled time means a new target is still chosen while the game is paused.
			while(_runningTime < _positionUpdateDelay)
			{
				_runningTime += Time.unscaledDeltaTime;
				
				yield return null;
			}
			
			_runningTime = 0.0f;
		}
	}
	
	private void OnDrawGizmos()
	{
		DrawReachFrame();
		DrawPositionMarkers();
	}
	
	/// <summary>
	/// Draws the four vertical faces of the reach box, and together their edges outline the whole
	/// box. Before Start runs, such as outside Play mode, _originalPosition is still Vector3.zero,
	/// so the box is drawn around the world origin.
	/// </summary>
	private void DrawReachFrame()
	{
		if(!_drawDebug)
		{
			return;
		}
		
		var prevColor = Gizmos.color;
		
		var topLeftCorner = _originalPosition;
		var bottomRightCorner = _originalPosition;
		
		topLeftCorner.x -= _maxWidthDelta;
		topLeftCorner.y += _maxHeightDelta;
		topLeftCorner.z -= _maxDepthDelta;
		
		bottomRightCorner = topLeftCorner;
		bottomRightCorner.x += _maxWidthDelta * 2.0f;
		bottomRightCorner.y -= _maxHeightDelta * 2.0f;
		
		DrawGizmoFrame(topLeftCorner, bottomRightCorner, Color.cyan);
		
		bottomRightCorner = topLeftCorner;
		bottomRightCorner.z += _maxDepthDelta * 2.0f;
		bottomRightCorner.y -= _maxHeightDelta * 2.0f;
		
		DrawGizmoFrame(topLeftCorner, bottomRightCorner, Color.cyan);
		
		topLeftCorner.x += _maxWidthDelta * 2.0f;
		topLeftCorner.z += _maxDepthDelta * 2.0f;
		
		bottomRightCorner = topLeftCorner;
		bottomRightCorner.x -= _maxWidthDelta * 2.0f;
		bottomRightCorner.y -= _maxHeightDelta * 2.0f;
		
		DrawGizmoFrame(topLeftCorner, bottomRightCorner, Color.cyan);
		
		bottomRightCorner = topLeftCorner;
		bottomRightCorner.z -= _maxDepthDelta * 2.0f;
		bottomRightCorner.y -= _maxHeightDelta * 2.0f;
		
		DrawGizmoFrame(topLeftCorner, bottomRightCorner, Color.cyan);
		
		Gizmos.color = prevColor;
	}
	
	/// <summary>
	/// Builds the other two corners of a vertical rectangle. The top-right corner takes the top y
	/// with the bottom x and z, and the bottom-left corner takes the bottom y with the top x and z.
	/// </summary>
	private void DrawGizmoFrame(Vector3 topLeftCorner, Vector3 bottomRightCorner, Color frameColor)
	{
		var prevColor = Gizmos.color;

		var topRightCorner = topLeftCorner;
		topRightCorner.x += bottomRightCorner.x - topLeftCorner.x;
		topRightCorner.z += bottomRightCorner.z - topLeftCorner.z;
		
		var bottomLeftCorner = bottomRightCorner;
		bottomLeftCorner.x -= bottomRightCorner.x - topLeftCorner.x;
		bottomLeftCorner.z -= bottomRightCorner.z - topLeftCorner.z;
		
		Gizmos.color = frameColor;
		
		Gizmos.DrawLine(topLeftCorner, topRightCorner);
		Gizmos.DrawLine(topRightCorner, bottomRightCorner);
		Gizmos.DrawLine(bottomRightCorner, bottomLeftCorner);
		Gizmos.DrawLine(bottomLeftCorner, topLeftCorner);
		
		Gizmos.color = prevColor;
	}
	
	private void DrawPositionMarkers()
	{
		if(!_drawDebug)
		{
			return;
		}
		
		var prevColor = Gizmos.color;
		
		Gizmos.color = Color.cyan;
		// Cyan marks the target, yellow marks where the current leg started, and white marks the
		// original position.
		Gizmos.DrawWireSphere(_targetPosition, 0.6f);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(_startingPosition, 0.5f);

		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(_originalPosition, 0.4f);
		
		Gizmos.color = prevColor;
	}
}
