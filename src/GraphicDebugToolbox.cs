/*
 * Draws debug shapes in the Scene view from Debug.DrawLine segments. A cross is three axis-aligned
 * lines, and a circle is a chain of short chords around a plane normal. A wire sphere is three
 * such circles.
 */
using UnityEngine;

public static class GraphicDebugToolbox {
	public static void DrawCross(Vector3 centerPoint, float armsLength, Color color = new Color(), float displayDuration = 0, bool depthTest = true) {
		Debug.DrawLine(centerPoint + Vector3.down * armsLength, centerPoint + Vector3.up * armsLength, color, displayDuration, depthTest);
		Debug.DrawLine(centerPoint + Vector3.left * armsLength, centerPoint + Vector3.right * armsLength, color, displayDuration, depthTest);
		Debug.DrawLine(centerPoint + Vector3.forward * armsLength, centerPoint + Vector3.back * armsLength, color, displayDuration, depthTest);
	}
		
	public static void DrawCircle(Vector3 centerPoint, float radius, Vector3 planeNormal, Color color = new Color(), float displayDuration = 0, bool depthTest = true, float precision = 0.1f) {
		Vector3 helperAxis = Vector3.up;
		// Crossing a normal with a parallel helper axis gives a zero vector, so for an up or down
		// normal the helper switches to forward.
		if (planeNormal == Vector3.up || planeNormal == Vector3.down) {
			helperAxis = Vector3.forward;
		}
		
		// The two cross products give perpendicular unit vectors lying in the circle's plane, and
		// every point is written in terms of them.
		Vector3 firstPointAxis1 = Vector3.Cross(helperAxis, planeNormal).normalized;
		Vector3 firstPointAxis2 = Vector3.Cross(firstPointAxis1, planeNormal).normalized;
		
		Vector3 lastPoint = centerPoint + firstPointAxis1 * (float)(radius * System.Math.Cos(0)) + firstPointAxis2 * (float)(radius * System.Math.Sin(0));
		
		Vector3 currentPoint;
		// Theta is in degrees and precision is the step, so the default 0.1 draws about 3600
		// chords per circle.
		for (float theta = 0; theta <= 360; theta += precision) {
			double rad = theta * System.Math.PI / 180;
			float currentCos = (float)(radius * System.Math.Cos(rad));
			float currentSin = (float)(radius * System.Math.Sin(rad));
			
			currentPoint = centerPoint + firstPointAxis1 * currentCos + firstPointAxis2 * currentSin;
			Debug.DrawLine(lastPoint, currentPoint, color, displayDuration, depthTest);
			lastPoint = currentPoint;
		}
	}
	
	public static void DrawWireSphere(Vector3 centerPoint, float radius, Color color = new Color(), float displayDuration = 0, bool depthTest = true, float precision = 0.1f) {
		// The three normals put the circles in the XY, XZ and YZ planes.
		DrawCircle(centerPoint, radius, Vector3.forward, color, displayDuration, depthTest, precision);
		DrawCircle(centerPoint, radius, Vector3.up, color, displayDuration, depthTest, precision);
		DrawCircle(centerPoint, radius, Vector3.right, color, displayDuration, depthTest, precision);
	}
}
