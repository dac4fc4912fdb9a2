using System;
using System.Collections.Generic;

using Mogre;

namespace Seltalia.Pathfinding
{
	// Esta clase contiene el metodo que me devuelve los tri que corresponden a cada node
	// del node map.
	class TriRegionTester
	{
		/// <summary>
		/// Funcion FindTrisInArea
		/// Encuentra todos los tris que quedan en este punto de la grilla.
		/// </summary>
		public static MeshTriangle[] FindTrisInArea(Mogre.Vector2 nodePos, float regionDelta, Vector3[] vertexPos, List<uint[]> indexList)
		{
			// Este va a ser el resultado final que voy a devolver con los tris que quedan dentro del nodo.
			List<MeshTriangle> triangles = new List<MeshTriangle>();

			#region SPEEDOPTIMIZATION
			// Representa UpperLeft
			Mogre.Vector2 UpperLeft = nodePos;

			// Lower right.
			Mogre.Vector2 LowerRight = nodePos;
			
			// No olvidarse que para mogre el eje Z negativo es hacia adelante.
			UpperLeft.x -= regionDelta;
			// The Vector2 y component holds world z here. The cell is a square of side 2 *
			// regionDelta around nodePos, and UpperLeft takes the larger z.
			UpperLeft.y += regionDelta;

			LowerRight.x += regionDelta;
			LowerRight.y -= regionDelta;
			#endregion

			// Chequeo para cada tri si es adecuado.
			foreach (uint[] layer in indexList)
			{
				// Each layer is read as index triplets. A length that is not a multiple of 3 reads
				// past the end of the layer.
				for (int t = 0; t < layer.Length; t += 3)
				{
					// Tomo 3 vertexs del mesh.
					Mogre.Vector3 v1 = vertexPos[layer[t]];
					Mogre.Vector3 v2 = vertexPos[layer[t + 1]];
					Mogre.Vector3 v3 = vertexPos[layer[t + 2]];

					// A triangle is kept if the cell centre lies inside it on the XZ plane. This
					// catches triangles that are larger than the cell, which simpleTester cannot
					// see because none of their vertices or edges fall in the box.
					if (Mogre.Math.PointInTri2D(new Mogre.Vector2(nodePos.x, nodePos.y), new Mogre.Vector2(v1.x, v1.z), new Mogre.Vector2(v2.x, v2.z), new Mogre.Vector2(v3.x, v3.z)))
					{
						triangles.Add(new MeshTriangle(v1, v2, v3));
					}
					else if (simpleTester(v1, v2, v3, UpperLeft, LowerRight))
					{
						triangles.Add(new MeshTriangle(v1, v2, v3));
					}
				}
			}

			return triangles.ToArray();
		}

		/// <summary>
		/// Dice si el triangulo cae dentro de la grilla o no.
		/// </summary>
		public static bool simpleTester(Mogre.Vector3 v1, Mogre.Vector3 v2, Mogre.Vector3 v3, Mogre.Vector2 UL, Mogre.Vector2 LR)
		{
			// Si los 3 vertices estan perfectamente dentro del cuadrado.
			if (v1.x >= UL.x && v1.x <= LR.x && v1.z <= UL.y && v1.z >= LR.y &&
					v2.x >= UL.x && v2.x <= LR.x && v2.z <= UL.y && v2.z >= LR.y &&
					v3.x >= UL.x && v3.x <= LR.x && v3.z <= UL.y && v3.z >= LR.y)
			{
				return true;
			}

			// Si 2 vertices estan completamente dentro de los limites horizontalmente y
			// estos estan en los limites de corte.
			if (v1.z == v2.z && v1.z == UL.y)
				if ((v1.x > UL.x && v1.x < LR.x) || (v2.x > UL.x && v2.x < LR.x))
					return true;
			if (v2.z == v3.z && v2.z == UL.y)
				if ((v2.x > UL.x && v2.x < LR.x) || (v3.x > UL.x && v3.x < LR.x))
					return true;
			if (v1.z == v3.z && v1.z == UL.y)
				if ((v1.x > UL.x && v1.x < LR.x) || (v3.x > UL.x && v3.x < LR.x))
					return true;

			if (v1.z == v2.z && v1.z == LR.y)
				if ((v1.x > UL.x && v1.x < LR.x) || (v2.x > UL.x && v2.x < LR.x))
					return true;
			if (v2.z == v3.z && v2.z == LR.y)
				if ((v2.x > UL.x && v2.x < LR.x) || (v3.x > UL.x && v3.x < LR.x))
					return true;
			if (v1.z == v3.z && v1.z == LR.y)
				if ((v1.x > UL.x && v1.x < LR.x) || (v3.x > UL.x && v3.x < LR.x))
					return true;

			// Si 2 vertices estan completamente dentro de los limites verticalmente y
			// estos estan en los limites de corte.
			if (v1.x == v2.x && v1.x == UL.x)
				if ((v1.z < UL.y && v1.z > LR.y) || (v2.z < UL.y && v2.z > LR.y))
					return true;
			if (v2.x == v3.x && v2.x == UL.x)
				if ((v2.z < UL.y && v2.z > LR.y) || (v3.z < UL.y && v3.z > LR.y))
					return true;
			if (v1.x == v3.x && v1.x == UL.x)
				if ((v1.z < UL.y && v1.z > LR.y) || (v3.z < UL.y && v3.z > LR.y))
					return true;

			if (v1.x == v2.x && v1.x == LR.x)
				if ((v1.z < UL.y && v1.z > LR.y) || (v2.z < UL.y && v2.z > LR.y))
					return true;
			if (v2.x == v3.x && v2.x == LR.x)
				if ((v2.z < UL.y && v2.z > LR.y) || (v3.z < UL.y && v3.z > LR.y))
					return true;
			if (v1.x == v3.x && v1.x == LR.x)
				if ((v1.z < UL.y && v1.z > LR.y) || (v3.z < UL.y && v3.z > LR.y))
					return true;

			// Si alguna de las lineas del triangulo cruza el segmento correspondiente.

			// Linea horizontal1 vs v1v2.
			if ((v1.z <= UL.y && v2.z >= UL.y) || (v1.z >= UL.y && v2.z <= UL.y))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(LR.x, UL.y), new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z)))
					return true;
			// Linea horizontal1 vs v2v3.
			if ((v2.z <= UL.y && v3.z >= UL.y) || (v2.z >= UL.y && v3.z <= UL.y))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(LR.x, UL.y), new Vector2(v2.x, v2.z), new Vector2(v3.x, v3.z)))
					return true;
			// Linea horizontal1 vs v3v1.
			if ((v3.z <= UL.y && v1.z >= UL.y) || (v3.z >= UL.y && v1.z <= UL.y))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(LR.x, UL.y), new Vector2(v3.x, v3.z), new Vector2(v1.x, v1.z)))
					return true;

			// Linea horizontal2 vs v1v2.
			if ((v1.z <= LR.y && v2.z >= LR.y) || (v1.z >= LR.y && v2.z <= LR.y))
				if (TriRegionTester.Test2DSegmentSegment(new Vector2(UL.x, LR.y), LR, new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z)))
					return true;
			// Linea horizontal2 vs v2v3.
			if ((v2.z <= LR.y && v3.z >= LR.y) || (v2.z >= LR.y && v3.z <= LR.y))
				if (TriRegionTester.Test2DSegmentSegment(new Vector2(UL.x, LR.y), LR, new Vector2(v2.x, v2.z), new Vector2(v3.x, v3.z)))
					return true;
			// Linea horizontal2 vs v3v1.
			if ((v3.z <= LR.y && v1.z >= LR.y) || (v3.z >= LR.y && v1.z <= LR.y))
				if (TriRegionTester.Test2DSegmentSegment(new Vector2(UL.x, LR.y), LR, new Vector2(v3.x, v3.z), new Vector2(v1.x, v1.z)))
					return true;

			// Linea vertical1 vs v1v2.
			if ((v1.x <= UL.x && v2.x >= UL.x) || (v1.x >= UL.x && v2.x <= UL.x))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(UL.x, LR.y), new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z)))
					return true;
			// Linea vertical1 vs v2v3.
			if ((v2.x <= UL.x && v3.x >= UL.x) || (v2.x >= UL.x && v3.x <= UL.x))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(UL.x, LR.y), new Vector2(v2.x, v2.z), new Vector2(v3.x, v3.z)))
					return true;
			// Linea vertical1 vs v3v1.
			if ((v3.x <= UL.x && v1.x >= UL.x) || (v3.x >= UL.x && v1.x <= UL.x))
				if (TriRegionTester.Test2DSegmentSegment(UL, new Vector2(UL.x, LR.y), new Vector2(v3.x, v3.z), new Vector2(v1.x, v1.z)))
					return true;

			// Linea vertical2 vs v1v2.
			if ((v1.x <= LR.x && v2.x >= LR.x) || (v1.x >= LR.x && v2.x <= LR.x))
				if (TriRegionTester.Test2DSegmentSegment(LR, new Vector2(LR.x, UL.y), new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z)))
					return true;
			// Linea vertical2 vs v2v3.
			if ((v2.x <= LR.x && v3.x >= LR.x) || (v2.x >= LR.x && v3.x <= LR.x))
				if (TriRegionTester.Test2DSegmentSegment(LR, new Vector2(LR.x, UL.y), new Vector2(v2.x, v2.z), new Vector2(v3.x, v3.z)))
					return true;
			// Linea vertical2 vs v3v1.
			if ((v3.x <= LR.x && v1.x >= LR.x) || (v3.x >= LR.x && v1.x <= LR.x))
				if (TriRegionTester.Test2DSegmentSegment(LR, new Vector2(LR.x, UL.y), new Vector2(v3.x, v3.z), new Vector2(v1.x, v1.z)))
					return true;

			return false;
		}

		private static float Signed2DTriArea(Mogre.Vector2 a, Mogre.Vector2 b, Mogre.Vector2 c)
		{
			// This returns twice the signed area of abc, which is positive when a, b, c turn
			// counterclockwise. Only the sign is used by the callers.
			return (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
		}

		private static bool Test2DSegmentSegment(Mogre.Vector2 a, Mogre.Vector2 b, Mogre.Vector2 c, Mogre.Vector2 d)
		{
			// The segments cross only when each one has its endpoints strictly on opposite sides
			// of the other. Touching at an endpoint or overlapping collinearly gives a product of
			// 0 and returns false.
			float a1 = Signed2DTriArea(a, b, d);
			float a2 = Signed2DTriArea(a, b, c);
			if (a1 * a2 < 0.0f)
			{
				float a3 = Signed2DTriArea(c, d, a);
				// a4 is area(c, d, b), obtained from the identity area(a,b,c) - area(a,b,d) =
				// area(c,d,a) - area(c,d,b). This saves one area computation.
				float a4 = a3 + a2 - a1;
				if (a3 * a4 < 0.0f)
				{
					return true;
				}
			}
			return false;
		}
	}
}
