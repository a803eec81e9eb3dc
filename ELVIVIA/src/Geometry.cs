using System;
using System.Drawing;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
	public class Geometry
	{
		public static float Distance(Vector2F p, RectangleF rect, out Vector2F closestPt)
		{
			Vector2F P1 = new Vector2F();
			Vector2F P2 = new Vector2F();

			float good = float.MaxValue;
			float bad = float.MaxValue;

			// test point to 4 corners
			Vector2F[] v = new Vector2F[]
			{	new Vector2F(rect.Left, rect.Top), 
				new Vector2F(rect.Left, rect.Bottom),
				new Vector2F(rect.Right, rect.Top), 
				new Vector2F(rect.Right, rect.Bottom)
			};
			foreach (Vector2F point in v)
			{
				float distSq = (point - p).GetLengthSquared();
				if (distSq < good)
				{
					bad = good;
					P2 = P1;
					good = distSq;
					P1 = point;
				}
				else if (distSq < bad)
				{
					bad = distSq;
					P2 = point;
				}
			}
			return DistanceToPoint(P1, P2, p, out closestPt);
		}

		public static float DistanceToPoint(Vector2F A, Vector2F B, Vector2F C, out Vector2F ptClose)
		{
			Vector2F AB = new Vector2F(B-A);
			float width = AB.GetLength();
			Vector2F AC = new Vector2F(C-A);
			Vector2F v = new Vector2F();
			float len;
			float projlen;
			if (width > 0.00001)
			{
				v = AB/width;
				len = Vector2F.DotProduct(AC, v);
				projlen = len/width;
			}
			else
			{
				v.X = 0; v.Y = 0;
				len = projlen = 0;
			}
			if (projlen >= 0.0 && projlen <= 1.0)
			{
				ptClose = A + v*len;
			}
			else if (projlen < 0.0)
			{
				ptClose = A;
			}
			else
			{
				ptClose = B;
			}
			return (C-ptClose).GetLength();
		}

		public static float Distance(RectangleF el1, RectangleF el2, out Vector2F pt1Close, out Vector2F pt2Close, out float overlap)
		{		
			Vector2F TL1 = new Vector2F(el1.X, el1.Y);
			Vector2F BR1 = new Vector2F(el1.X+el1.Width, el1.Y+el1.Height);
			Vector2F TL2 = new Vector2F(el2.X, el2.Y);
			Vector2F BR2 = new Vector2F(el2.X+el2.Width, el2.Y+el2.Height);
			pt1Close = new Vector2F();
			pt2Close = new Vector2F();
			overlap = 0;

			float dist;
			if (TL2.X > BR1.X) // rect2 is to the right of rect1, use BR for rect1
			{
				pt1Close.X = BR1.X;
				pt2Close.X = TL2.X;
			}
			else if (BR2.X < TL1.X) // rect2 is to the left of rect1, use TL for rect1
			{
				pt1Close.X = TL1.X;
				pt2Close.X = BR2.X;
			}
			else // overlap, thus choose midway between rect points
			{
				// have to calc in temp b/c of bug for pt1Close.X = pt2Close.X = ....
				float v = (System.Math.Max(TL2.X, TL1.X) + System.Math.Min(BR2.X, BR1.X))/2;
				pt2Close.X = v;
				pt1Close.X = v;
			}
			if (TL2.Y > BR1.Y) // rect2 is to the below of rect1, use BR for rect1
			{
				pt1Close.Y = BR1.Y;
				pt2Close.Y = TL2.Y;
			}
			else if (BR2.Y < TL1.Y) // rect2 is to the above of rect1, use TL for rect1
			{
				pt1Close.Y = TL1.Y;
				pt2Close.Y = BR2.Y;
			}
			else // overlap, thus choose midway between rect points
			{
				// have to calc in temp b/c of bug for pt1Close.Y = pt2Close.Y = ....
				float v = (System.Math.Max(TL2.Y, TL1.Y) + System.Math.Min(BR2.Y, BR1.Y))/2;
				pt2Close.Y = v;
				pt1Close.Y = v;
			}
			dist = (pt1Close - pt2Close).GetLength();

			// Compute overlap: If they overlap, thus compute overlap
			if (dist < float.Epsilon)
			{
				// compute intersection
				Vector2F overTL = new Vector2F(System.Math.Max(TL1.X, TL2.X), System.Math.Max(TL1.Y, TL2.Y));
				Vector2F overBR = new Vector2F(System.Math.Min(BR1.X, BR2.X), System.Math.Min(BR1.Y, BR2.Y));
				RectangleF over = new RectangleF(overTL.X, overTL.Y, overBR.X-overTL.X, overBR.Y-overTL.Y);

				Vector2F area1 = new Vector2F(el1.Width, el1.Height);
				Vector2F area2 = new Vector2F(el2.Width, el2.Height);
				Vector2F areaOver = new Vector2F(over.Width, over.Height);
				float areaNormalized = System.Math.Max(System.Math.Min(area1.X*area1.Y, area2.X*area2.Y), float.Epsilon);
				overlap = (areaOver.X*areaOver.Y) / areaNormalized;
			}
			return dist;
		}

		public static bool CircleRectangleIntersect(Vector2F c, float r, Rectangle box)
		{
			// first check to see segment of the box intersects
			for (int i=0; i<4; i++)
			{
				Vector2F line1 = new Vector2F();
				Vector2F line2 = new Vector2F();
				// Corners of the box
				switch (i)
				{
					case 0:
						line1.X = box.Left; line1.Y = box.Top;
						break;
					case 1:
						line1.X = box.Right; line1.Y = box.Top;
						break;
					case 2:
						line1.X = box.Right; line1.Y = box.Bottom;
						break;
					case 3:
						line1.X = box.Left; line1.Y = box.Bottom;
						break;
				}
				switch (i)
				{
					case 3:  // left side of rectangle
						line2.X = box.Left; line2.Y = box.Top;
						break;
					case 0:  // top of rectangle
						line2.X = box.Right; line2.Y = box.Top;
						break;
					case 1:  // right side
						line2.X = box.Right; line2.Y = box.Bottom;
						break;
					case 2:  // bottom side
						line2.X = box.Left; line2.Y = box.Bottom;
						break;
				}

				// distance from each end of the segment to the point
				float distLine1Center = (line1 - c).GetLengthSquared();
				float distLine2Center = (line2 - c).GetLengthSquared();

				// distance between the ends of the segment
				float cl = (line1 - line2).GetLengthSquared();

				// radius squared of the circle
				double rr = r * r;

				// if the distance from an end of the segment to the center of the circle is
				// less than the radius and the distance from the other end is greater then
				// part of the segment lies in the circle
				if (distLine1Center < rr && distLine2Center > rr)
				{
					return true;
				}
				else if (distLine1Center > rr && distLine2Center < rr)
				{
					return true;
				}

				// The segment may pass through the circle but neither endpoint is within r units of
				// the center.  We will check if the segment is closer than r units to the center.

				// if the distance to one point + the distance to the other equals the segment length
				// there is an intersection
				if ((cl + distLine1Center > distLine2Center) &&
					(cl + distLine2Center > distLine1Center))
				{
					if (System.Math.Abs((line1.Y - line2.Y)*c.X + (line2.X - line1.X) * c.Y + (line1.X * line2.Y - line2.X * line1.Y)) / System.Math.Sqrt(cl) < r)
					{ 
						return true; 
					}
				}
			}

			if (box.Contains(new Point((int)c.X, (int)c.Y)))
			{
				return true;
			}
			else if ((c - new Vector2F(box.X, box.Y)).GetLengthSquared() < r*r)
			{
				return true;
			}

			return false;
		}

	}
}
