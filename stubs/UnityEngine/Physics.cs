// Stands in for Unity: the physics components that src/ reads and writes. They hold their values;
// a Rigidbody is moved by its velocity each fixed step (Engine.Frame), a wheel reports its pose, and
// a ray is cast against the triangles of active MeshColliders. No wheel or collision physics.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public Vector3 centerOfMass { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; }
        public WheelFrictionCurve forwardFriction { get; set; }
        public WheelFrictionCurve sidewaysFriction { get; set; }

        /// <summary>The wheel's transform, turned about its up axis by the steer angle.</summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Unity's pose also follows the suspension's compression and the wheel's spin; here
            // the position is the transform's own and only the steer angle turns it.
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Rendering.IndexFormat indexFormat { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        /// <summary>Normals only shade a mesh, and nothing is rendered here.</summary>
        public void RecalculateNormals()
        {
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest hit on an active MeshCollider; an edge or a corner counts as a hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
            {
                // Only MeshColliders are tested here, while Unity's Raycast also hits box and
                // other colliders.
                MeshCollider collider = o.GetComponent<MeshCollider>();
                if (collider == null || collider.sharedMesh == null)
                    continue;
                Vector3[] world = collider.sharedMesh.vertices.Select(v => o.transform.TransformPoint(v)).ToArray();
                int[] triangles = collider.sharedMesh.triangles;
                for (int i = 0; i + 2 < triangles.Length; i += 3)
                {
                    float t = Intersect(ray, world[triangles[i]], world[triangles[i + 1]], world[triangles[i + 2]]);
                    if (t >= 0 && t < hitInfo.distance)
                        hitInfo = new RaycastHit { distance = t, point = ray.origin + ray.direction * t, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Distance along the ray to the triangle (Moller-Trumbore, in doubles), or -1 when it misses.</summary>
        static float Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c)
        {
            const double tolerance = 1e-9;
            double[] d = Doubles(ray.direction);
            double[] ab = Doubles(b - a);
            double[] ac = Doubles(c - a);
            double[] s = Doubles(ray.origin - a);
            double[] p = Cross(d, ac);
            double det = Dot(ab, p);
            // Either sign of det counts, so both faces of a triangle are hit, whereas Unity by
            // default skips the back faces of mesh colliders.
            if (Math.Abs(det) < 1e-15)
                return -1;
            double[] q = Cross(s, ab);
            double u = Dot(s, p) / det;
            double v = Dot(d, q) / det;
            if (u < -tolerance || v < -tolerance || u + v > 1 + tolerance)
                return -1;
            return (float)(Dot(ac, q) / det);
        }

        static double[] Doubles(Vector3 v) { return new double[] { v.x, v.y, v.z }; }
        static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }
    }

    namespace Rendering
    {
        public enum IndexFormat { UInt16, UInt32 }
    }
}
