// Stand-in for Sharp3D.Math.Geometry2D.Ray and Circle of the third-party Sharp3D.Math library (not
// served by NuGet), written from their callers in this program.
using Sharp3D.Math.Core;

namespace Sharp3D.Math.Geometry2D
{
	public class Ray
	{
		internal Vector2F mOrigin;
		internal Vector2F mDirection;

		public Ray(Vector2F origin, Vector2F direction)
		{
			mOrigin = origin;
			mDirection = direction;
		}

		public Vector2F GetPointOnRay(float t)
		{
			return mOrigin + t * mDirection;
		}
	}

	public class Circle
	{
		private Vector2F mCenter;
		private float mRadius;

		public Circle(Vector2F center, float radius)
		{
			mCenter = center;
			mRadius = radius;
		}

		/// <summary>
		/// True where the ray meets the circle; t is then the first meeting point along the ray, the
		/// smallest t of at least 0. Solves |origin + t·direction - center|² = radius².
		/// </summary>
		public bool FindIntersections(Ray ray, ref float t)
		{
			Vector2F direction = ray.mDirection;
			Vector2F toOrigin = ray.mOrigin - mCenter;
			float a = direction.GetLengthSquared();
			float b = 2 * Vector2F.DotProduct(direction, toOrigin);
			float c = toOrigin.GetLengthSquared() - mRadius * mRadius;
			float discriminant = b * b - 4 * a * c;
			if (a == 0 || discriminant < 0)
				return false;
			float root = (float)System.Math.Sqrt(discriminant);
			float near = (-b - root) / (2 * a);
			float far = (-b + root) / (2 * a);
			if (near >= 0)
				t = near;
			else if (far >= 0)
				t = far;
			else
				return false;
			return true;
		}
	}
}
