// The physics stand-in's geometry: convex shapes (a point, a segment or a box, each rounded by a
// radius), their distance (GJK) and linear sweeps. Not part of Unity's API; written for this project.
using System;
using UnityEngine;

namespace StandIn
{
    /// <summary>A 3D vector in double precision, for the distance and sweep arithmetic.</summary>
    internal struct Vec
    {
        public double x;
        public double y;
        public double z;

        public Vec(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vec(Vector3 v) : this(v.x, v.y, v.z)
        {
        }

        public double LengthSq
        {
            get { return x * x + y * y + z * z; }
        }

        public double Length
        {
            get { return Math.Sqrt(LengthSq); }
        }

        public Vector3 ToVector3()
        {
            return new Vector3((float)x, (float)y, (float)z);
        }

        public double Dot(Vec o)
        {
            return x * o.x + y * o.y + z * o.z;
        }

        public static Vec operator +(Vec a, Vec b)
        {
            return new Vec(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vec operator -(Vec a, Vec b)
        {
            return new Vec(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vec operator -(Vec a)
        {
            return new Vec(-a.x, -a.y, -a.z);
        }

        public static Vec operator *(Vec a, double d)
        {
            return new Vec(a.x * d, a.y * d, a.z * d);
        }

        public Vec Abs()
        {
            return new Vec(Math.Abs(x), Math.Abs(y), Math.Abs(z));
        }
    }

    /// <summary>
    /// A convex shape in world space: a core (a point, the segment a-b, or the box of centre a and
    /// half axes u0..u2, which may be skewed by scale) grown by radius. A sphere is a rounded
    /// point, a capsule a rounded segment.
    /// </summary>
    internal struct ConvexShape
    {
        public const int PointKind = 0;
        public const int SegmentKind = 1;
        public const int BoxKind = 2;

        public int kind;
        public Vec a;
        public Vec b;
        public Vec u0;
        public Vec u1;
        public Vec u2;
        public double radius;

        public static ConvexShape Sphere(Vector3 center, float radius)
        {
            return new ConvexShape { kind = PointKind, a = new Vec(center), radius = Math.Abs(radius) };
        }

        public static ConvexShape Capsule(Vector3 end0, Vector3 end1, float radius)
        {
            return new ConvexShape { kind = SegmentKind, a = new Vec(end0), b = new Vec(end1), radius = Math.Abs(radius) };
        }

        public static ConvexShape Box(Vector3 center, Vector3 halfAxis0, Vector3 halfAxis1, Vector3 halfAxis2)
        {
            return new ConvexShape { kind = BoxKind, a = new Vec(center), u0 = new Vec(halfAxis0), u1 = new Vec(halfAxis1), u2 = new Vec(halfAxis2) };
        }

        public Vec Center
        {
            get { return kind == SegmentKind ? (a + b) * 0.5 : a; }
        }

        /// <summary>Half the size of the axis-aligned box around the shape, radius included.</summary>
        public Vec HalfExtents
        {
            get
            {
                Vec h = kind == SegmentKind ? (b - a).Abs() * 0.5
                    : kind == BoxKind ? u0.Abs() + u1.Abs() + u2.Abs()
                    : new Vec(0, 0, 0);
                return h + new Vec(radius, radius, radius);
            }
        }

        public ConvexShape Moved(Vec offset)
        {
            ConvexShape s = this;
            s.a = a + offset;
            s.b = b + offset;
            return s;
        }

        /// <summary>
        /// The shape grown by the given amount all round, or shrunk when it is negative: first its
        /// radius, then a box's half axes.
        /// </summary>
        public ConvexShape Grown(double by)
        {
            ConvexShape s = this;
            s.radius = radius + by;
            if (s.radius < 0 && kind == BoxKind)
            {
                s.u0 = Shortened(u0, -s.radius);
                s.u1 = Shortened(u1, -s.radius);
                s.u2 = Shortened(u2, -s.radius);
            }
            s.radius = Math.Max(s.radius, 0);
            return s;
        }

        private static Vec Shortened(Vec v, double by)
        {
            double length = v.Length;
            return length <= by ? new Vec(0, 0, 0) : v * ((length - by) / length);
        }

        /// <summary>The point of the core farthest along d.</summary>
        public Vec Support(Vec d)
        {
            switch (kind)
            {
                case SegmentKind:
                    return d.Dot(b) > d.Dot(a) ? b : a;
                case BoxKind:
                    return a + (d.Dot(u0) >= 0 ? u0 : -u0) + (d.Dot(u1) >= 0 ? u1 : -u1) + (d.Dot(u2) >= 0 ? u2 : -u2);
                default:
                    return a;
            }
        }

        /// <summary>
        /// The gap between two shapes (0 when their cores meet; it may go below 0 by the radii), with
        /// the nearest points of the two cores.
        /// </summary>
        public static double Gap(ConvexShape p, ConvexShape q, out Vec onP, out Vec onQ)
        {
            return Gjk.CoreDistance(p, q, out onP, out onQ) - p.radius - q.radius;
        }

        /// <summary>
        /// Moves caster along the unit direction dir from 0 to maxDistance and finds where it first
        /// touches target: the distance, the point on target and the normal (out of target towards
        /// the caster). A caster that already touches at 0 reports distance 0 and startsInside.
        /// The gap along the path is convex, so Newton steps from the start never pass the contact.
        /// </summary>
        public static bool Sweep(ConvexShape caster, Vec dir, double maxDistance, ConvexShape target, out double distance, out Vec point, out Vec normal, out bool startsInside)
        {
            distance = 0;
            point = new Vec(0, 0, 0);
            normal = -dir;
            startsInside = false;
            const double contact = 1e-6;
            for (int i = 0; i < 64; i++)
            {
                double core = Gjk.CoreDistance(caster.Moved(dir * distance), target, out Vec onCaster, out Vec onTarget);
                double gap = core - caster.radius - target.radius;
                if (core > 1e-12)
                {
                    normal = (onCaster - onTarget) * (1.0 / core);
                }
                if (gap <= contact)
                {
                    if (i == 0)
                    {
                        startsInside = true;
                        normal = -dir;
                        return true;
                    }
                    point = onTarget + normal * target.radius;
                    return true;
                }
                double approach = -dir.Dot(normal);
                if (approach <= 1e-12)
                {
                    return false;
                }
                distance += gap / approach;
                if (distance > maxDistance)
                {
                    return false;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The distance between two convex cores by the Gilbert-Johnson-Keerthi iteration on their
    /// Minkowski difference; the nearest point of each simplex is found by trying its faces.
    /// </summary>
    internal static class Gjk
    {
        // Scratch space: the engine runs on one thread and these calls do not nest.
        private static readonly Vec[] wp = new Vec[4];
        private static readonly Vec[] wq = new Vec[4];
        private static readonly double[] weights = new double[4];
        private static readonly double[] bestWeights = new double[4];
        private static readonly double[] trial = new double[4];
        private static readonly int[] index = new int[4];
        private static readonly Vec[] edges = new Vec[3];
        private static readonly double[,] system = new double[3, 4];

        public static double CoreDistance(ConvexShape p, ConvexShape q, out Vec onP, out Vec onQ)
        {
            Vec d = q.Center - p.Center;
            if (d.LengthSq < 1e-24)
            {
                d = new Vec(1, 0, 0);
            }
            wp[0] = p.Support(d);
            wq[0] = q.Support(-d);
            int count = 1;
            weights[0] = 1;
            Vec v = wp[0] - wq[0];
            double scale = Math.Max(1, Math.Max(p.HalfExtents.LengthSq, q.HalfExtents.LengthSq));
            double last = double.PositiveInfinity;
            for (int iteration = 0; iteration < 64; iteration++)
            {
                count = Nearest(count, out v);
                if (count == 4 || v.LengthSq < 1e-20 * scale)
                {
                    onP = Combine(wp, weights, count);
                    onQ = onP;
                    return 0;
                }
                // Done when the simplex came no nearer the origin (rounding), or when no support
                // point lies nearer than the simplex's nearest point.
                if (v.LengthSq >= last)
                {
                    break;
                }
                last = v.LengthSq;
                Vec sp = p.Support(-v);
                Vec sq = q.Support(v);
                Vec w = sp - sq;
                if (v.LengthSq - v.Dot(w) <= 1e-9 * v.LengthSq + 1e-15 * scale)
                {
                    break;
                }
                bool known = false;
                for (int i = 0; i < count; i++)
                {
                    if ((wp[i] - wq[i] - w).LengthSq < 1e-24 * scale)
                    {
                        known = true;
                    }
                }
                if (known || iteration == 63)
                {
                    break;
                }
                wp[count] = sp;
                wq[count] = sq;
                count++;
            }
            onP = Combine(wp, weights, count);
            onQ = Combine(wq, weights, count);
            return v.Length;
        }

        private static Vec Combine(Vec[] points, double[] weights, int count)
        {
            Vec sum = new Vec(0, 0, 0);
            for (int i = 0; i < count; i++)
            {
                sum = sum + points[i] * weights[i];
            }
            return sum;
        }

        /// <summary>
        /// Reduces the simplex (vertices wp[i] - wq[i]) to the face holding its point nearest the
        /// origin, with that point's barycentric weights: of the faces whose own nearest point lies
        /// inside them, the nearest. Returns the new vertex count (4: the origin is inside).
        /// </summary>
        private static int Nearest(int count, out Vec nearest)
        {
            double best = double.PositiveInfinity;
            int bestMask = 1;
            for (int mask = 1; mask < 1 << count; mask++)
            {
                if (!Project(count, mask, trial, out Vec point))
                {
                    continue;
                }
                double lengthSq = point.LengthSq;
                if (lengthSq < best)
                {
                    best = lengthSq;
                    bestMask = mask;
                    Array.Copy(trial, bestWeights, 4);
                }
            }
            int kept = 0;
            nearest = new Vec(0, 0, 0);
            for (int i = 0; i < count; i++)
            {
                if ((bestMask & (1 << i)) != 0)
                {
                    wp[kept] = wp[i];
                    wq[kept] = wq[i];
                    weights[kept] = bestWeights[i];
                    nearest = nearest + (wp[kept] - wq[kept]) * weights[kept];
                    kept++;
                }
            }
            return kept;
        }

        /// <summary>
        /// The point of the face's affine hull nearest the origin, when it lies strictly inside
        /// the face (all weights positive); false for a degenerate face or one it lies outside.
        /// </summary>
        private static bool Project(int count, int mask, double[] weights, out Vec point)
        {
            int n = 0;
            for (int i = 0; i < count; i++)
            {
                weights[i] = 0;
                if ((mask & (1 << i)) != 0)
                {
                    index[n++] = i;
                }
            }
            Vec origin = wp[index[0]] - wq[index[0]];
            point = origin;
            if (n == 1)
            {
                weights[index[0]] = 1;
                return true;
            }
            // Solve for the weights mu of the edges e_k = y_k - y_0: sum_k mu_k (e_j . e_k) = -(e_j . y_0).
            int m = n - 1;
            Vec[] e = edges;
            double[,] g = system;
            double size = 0;
            for (int j = 0; j < m; j++)
            {
                e[j] = wp[index[j + 1]] - wq[index[j + 1]] - origin;
                size = Math.Max(size, e[j].LengthSq);
            }
            for (int j = 0; j < m; j++)
            {
                for (int k = 0; k < m; k++)
                {
                    g[j, k] = e[j].Dot(e[k]);
                }
                g[j, m] = -e[j].Dot(origin);
            }
            for (int col = 0; col < m; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < m; r++)
                {
                    if (Math.Abs(g[r, col]) > Math.Abs(g[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                if (Math.Abs(g[pivot, col]) <= 1e-13 * size * size + 1e-300)
                {
                    return false;
                }
                for (int k = 0; k <= m; k++)
                {
                    double t = g[col, k];
                    g[col, k] = g[pivot, k];
                    g[pivot, k] = t;
                }
                for (int r = 0; r < m; r++)
                {
                    if (r != col)
                    {
                        double f = g[r, col] / g[col, col];
                        for (int k = col; k <= m; k++)
                        {
                            g[r, k] -= f * g[col, k];
                        }
                    }
                }
            }
            double first = 1;
            for (int j = 0; j < m; j++)
            {
                double mu = g[j, m] / g[j, j];
                if (mu <= 0)
                {
                    return false;
                }
                weights[index[j + 1]] = mu;
                first -= mu;
                point = point + e[j] * mu;
            }
            if (first <= 0)
            {
                return false;
            }
            weights[index[0]] = first;
            return true;
        }
    }
}
