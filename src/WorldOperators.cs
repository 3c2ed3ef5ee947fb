/*
 * Geometry helpers: an orientation test on the XZ plane, a point-in-rectangle test built on it,
 * and a signed distance from a point to a plane.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using VehiclePhysics;

public static class WorldOperators
{

	static RaycastHit info;

	static Vector3 Vector20 = new Vector3(0, 20, 0);

	/// <summary>
	/// Sign of the determinant of the three points: 1 when they turn counterclockwise or are
	/// collinear, -1 when clockwise.
	/// </summary>
	public static int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
	{
		if (1 * P1.x * P2.y + 1 * P2.x * P0.y + 1 * P0.x * P1.y - 1 * P1.x * P0.y - 1 * P0.x * P2.y - 1 * P2.x * P1.y >= 0)
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}
	public static bool Contains(Vector3 v, out float distance, Transform transf, float d_x, float d_y)
	{		
		float signo = 0;
		distance = 0;
		Vector3 NE, NO, SW, SE;
		bool dentro = false;
		// These are the corners of a rectangle with half-extents d_x and d_y in the transform's
		// local XZ plane, taken to world space. Only x and z are used after this.
		NE = transf.TransformPoint(new Vector3(d_x, 0, -d_y));
		NO = transf.TransformPoint(new Vector3(d_x,0,d_y));
		SW = transf.TransformPoint(new Vector3(-d_x, 0, -d_y));
 		SE = transf.TransformPoint(new Vector3(-d_x,0,d_y));


		// A point is inside a triangle when all three edge tests agree, summing to 3 or -3. The
		// diagonal SW–NO splits the rectangle into two triangles, and either may hold the point.
		signo = signo_area(new Vector2(v.x, v.z), new Vector2(SE.x, SE.z), new Vector2(SW.x, SW.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(SW.x, SW.z), new Vector2(NO.x, NO.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(NO.x, NO.z), new Vector2(SE.x, SE.z));
		if (signo == 3 || (signo == -3))
		{
			dentro = true;
		}
		else
		{
			signo = signo_area(new Vector2(v.x, v.z), new Vector2(SW.x, SW.z), new Vector2(NE.x, NE.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(NE.x, NE.z), new Vector2(NO.x, NO.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(NO.x, NO.z), new Vector2(SW.x, SW.z));
			if (signo == 3 || (signo == -3))
			{
				dentro = true;
			}

		}

		return dentro;

	}

	//Auxiliar function that returns the deviation with respect to the plane of a point given 4 vertex 
	public static float plane(Vector3 point, Vector3 NE, Vector3 NW, Vector3 SE, Vector3 SW, float height)
	{
		Vector3 normal;
		// The plane passes through NE lowered by half the height, and its tilt comes from the
		// unshifted NE, NW and SE.
		Vector3 NE3 = new Vector3(NE.x, NE.y - (height / 2), NE.z);
		Vector3 NW3 = new Vector3(NW.x, NW.y - (height / 2), NW.z);
		Vector3 SE3 = new Vector3(SE.x, SE.y - (height / 2), SE.z);
		Vector3 SW3 = new Vector3(SW.x, SW.y - (height / 2), SW.z);

		Vector3 v1 = NW - NE; //2 vectors representing 2 direction of the plane
		Vector3 v2 = SE - NE;

		v1.Normalize();
		v2.Normalize();
		// Example: NE=(0,0,0), NW=(-1,0,0) and SE=(0,0,-1) give a normal of (0,-1,0). For point
		// (0,5,0) and height 2, NE3-point is (0,-6,0), so the result is 6.
		normal = new Vector3(v1.y * v2.z - v1.z * v2.y, v1.z * v2.x - v1.x * v2.z, v1.x * v2.y - v1.y * v2.x); //Vector normal of the plane, of length= 1

		normal.Normalize();
		return Vector3.Dot(normal, NE3 - point) / normal.magnitude; //vector from plane to obsever    
	}


}
