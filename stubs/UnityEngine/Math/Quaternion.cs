// Stand-in for Unity's Quaternion (math); written for this project, not the engine's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A rotation as a unit quaternion (x, y, z imaginary part, w real part). q * v rotates v;
    /// a * b applies b first, then a. Positive angles turn clockwise when looking along the axis
    /// (left-handed frame), e.g. Euler(0, 90, 0) * forward == right.
    /// </summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>, IFormattable
    {
        /// <summary>Tolerance used by == (on the dot product) and by Angle.</summary>
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// The rotation as Euler angles in degrees, each in [0, 360): the rotation is Z degrees about
        /// z, then X about x, then Y about y (the inverse of Euler).
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return ToEulerDegrees(this); }
            set { this = Euler(value); }
        }

        public Quaternion normalized { get { return Normalize(this); } }

        public void Set(float newX, float newY, float newZ, float newW)
        {
            x = newX;
            y = newY;
            z = newZ;
            w = newW;
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public void SetLookRotation(Vector3 view)
        {
            this = LookRotation(view);
        }

        public void SetLookRotation(Vector3 view, Vector3 up)
        {
            this = LookRotation(view, up);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float length = (float)Math.Sqrt(Dot(q, q));
            if (length < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        /// <summary>The conjugate scaled by 1/|q|^2: the inverse rotation.</summary>
        public static Quaternion Inverse(Quaternion rotation)
        {
            float sqrLength = Dot(rotation, rotation);
            if (sqrLength <= 0f)
            {
                return rotation;
            }
            float inv = 1f / sqrLength;
            return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
        }

        /// <summary>Angle in degrees (0..180) of the rotation taking a to b.</summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            if (dot > 1f - kEpsilon)
            {
                return 0f;
            }
            return (float)(Math.Acos(dot) * 2.0 * (180.0 / Math.PI));
        }

        /// <summary>Rotation by angle degrees about axis (clockwise looking along the axis).</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (length < 1e-12)
            {
                return identity;
            }
            double half = angle * (Math.PI / 180.0) * 0.5;
            double s = Math.Sin(half) / length;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        /// <summary>Rotation by z degrees about Z, then x about X, then y about Y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const double halfRad = Math.PI / 360.0;
            double hx = x * halfRad;
            double hy = y * halfRad;
            double hz = z * halfRad;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);

            // qy * qx * qz expanded.
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>
        /// The rotation that turns +Z onto forward and +Y as close as possible to upwards.
        /// Identity if forward is zero.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fLength = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (fLength < 1e-12)
            {
                return identity;
            }
            fx /= fLength;
            fy /= fLength;
            fz /= fLength;

            // right = Cross(up, forward)
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rLength = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            double upLength = Math.Sqrt((double)upwards.x * upwards.x + (double)upwards.y * upwards.y + (double)upwards.z * upwards.z);
            if (rLength <= 1e-6 * Math.Max(upLength, 1e-30))
            {
                // up is zero or parallel to forward: take the shortest turn from +Z to forward.
                return FromToRotation(new Vector3(0f, 0f, 1f), forward);
            }
            rx /= rLength;
            ry /= rLength;
            rz /= rLength;

            // up' = Cross(forward, right)
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;

            return FromBasis(rx, ry, rz, ux, uy, uz, fx, fy, fz);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, new Vector3(0f, 1f, 0f));
        }

        /// <summary>The shortest rotation turning fromDirection onto toDirection.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
            double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
            double aLength = Math.Sqrt(ax * ax + ay * ay + az * az);
            double bLength = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (aLength < 1e-12 || bLength < 1e-12)
            {
                return identity;
            }
            ax /= aLength; ay /= aLength; az /= aLength;
            bx /= bLength; by /= bLength; bz /= bLength;

            double dot = ax * bx + ay * by + az * bz;
            if (dot < -1.0 + 1e-6)
            {
                // Opposite: half turn about any axis perpendicular to from.
                double px, py, pz;
                if (Math.Abs(ax) < 0.9)
                {
                    // Cross(from, right)
                    px = 0.0; py = az; pz = -ay;
                }
                else
                {
                    // Cross(from, up)
                    px = -az; py = 0.0; pz = ax;
                }
                double pLength = Math.Sqrt(px * px + py * py + pz * pz);
                return new Quaternion((float)(px / pLength), (float)(py / pLength), (float)(pz / pLength), 0f);
            }

            double cx = ay * bz - az * by;
            double cy = az * bx - ax * bz;
            double cz = ax * by - ay * bx;
            double s = Math.Sqrt((1.0 + dot) * 2.0);
            return new Quaternion((float)(cx / s), (float)(cy / s), (float)(cz / s), (float)(s * 0.5));
        }

        /// <summary>Spherical interpolation along the shortest arc, t clamped to [0, 1].</summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return SlerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double sign = 1.0;
            if (dot < 0.0)
            {
                dot = -dot;
                sign = -1.0;
            }

            double wa, wb;
            if (dot > 0.9995)
            {
                // Nearly the same rotation: linear blend, normalized below.
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = Math.Sin(t * theta) / sinTheta;
            }
            wb *= sign;
            return NormalizeDouble(
                wa * a.x + wb * b.x,
                wa * a.y + wb * b.y,
                wa * a.z + wb * b.z,
                wa * a.w + wb * b.w);
        }

        /// <summary>Normalized linear interpolation along the shortest arc, t clamped to [0, 1].</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return LerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double wa = 1.0 - t;
            double wb = Dot(a, b) < 0f ? -t : t;
            return NormalizeDouble(
                wa * a.x + wb * b.x,
                wa * a.y + wb * b.y,
                wa * a.z + wb * b.z,
                wa * a.w + wb * b.w);
        }

        /// <summary>Composition: the result applies rhs first, then lhs.</summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y - lhs.x * rhs.z + lhs.y * rhs.w + lhs.z * rhs.x,
                lhs.w * rhs.z + lhs.x * rhs.y - lhs.y * rhs.x + lhs.z * rhs.w,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        /// <summary>Rotates point by rotation.</summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // v' = v + w*t + q x t with t = 2 (q x v)
            float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
            float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
            float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
            return new Vector3(
                point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
                point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
                point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
        }

        /// <summary>Approximate equality: the rotations' dot product is within kEpsilon of 1.</summary>
        public static bool operator ==(Quaternion lhs, Quaternion rhs)
        {
            return Dot(lhs, rhs) > 1f - kEpsilon;
        }

        public static bool operator !=(Quaternion lhs, Quaternion rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>Exact component equality (unlike ==).</summary>
        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion q && Equals(q);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "F5";
            }
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return "(" + x.ToString(format, formatProvider) + ", " + y.ToString(format, formatProvider) + ", "
                + z.ToString(format, formatProvider) + ", " + w.ToString(format, formatProvider) + ")";
        }

        private static Quaternion NormalizeDouble(double qx, double qy, double qz, double qw)
        {
            double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (length < 1e-30)
            {
                return identity;
            }
            return new Quaternion((float)(qx / length), (float)(qy / length), (float)(qz / length), (float)(qw / length));
        }

        /// <summary>
        /// The quaternion of the rotation matrix whose columns are the images of +X (r), +Y (u) and
        /// +Z (f); the columns must be orthonormal.
        /// </summary>
        internal static Quaternion FromBasis(double rx, double ry, double rz, double ux, double uy, double uz,
            double fx, double fy, double fz)
        {
            // Matrix entries mRowCol: column 0 = r, column 1 = u, column 2 = f.
            double m00 = rx, m10 = ry, m20 = rz;
            double m01 = ux, m11 = uy, m21 = uz;
            double m02 = fx, m12 = fy, m22 = fz;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return NormalizeDouble(qx, qy, qz, qw);
        }

        private static Vector3 ToEulerDegrees(Quaternion q)
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            double n = qx * qx + qy * qy + qz * qz + qw * qw;
            if (n < 1e-30)
            {
                return new Vector3(0f, 0f, 0f);
            }
            double s = 2.0 / n;

            // Rotation matrix entries needed for R = Ry * Rx * Rz.
            double m01 = s * (qx * qy - qw * qz);
            double m02 = s * (qx * qz + qw * qy);
            double m10 = s * (qx * qy + qw * qz);
            double m11 = 1.0 - s * (qx * qx + qz * qz);
            double m12 = s * (qy * qz - qw * qx);
            double m00 = 1.0 - s * (qy * qy + qz * qz);
            double m22 = 1.0 - s * (qx * qx + qy * qy);

            double ex, ey, ez;
            double sinX = -m12;
            if (sinX >= 0.999999)
            {
                // Looking straight down (x = +90): only y - z is defined; take z = 0.
                ex = Math.PI / 2.0;
                ey = Math.Atan2(m01, m00);
                ez = 0.0;
            }
            else if (sinX <= -0.999999)
            {
                // Looking straight up (x = -90): only y + z is defined; take z = 0.
                ex = -Math.PI / 2.0;
                ey = Math.Atan2(-m01, m00);
                ez = 0.0;
            }
            else
            {
                ex = Math.Asin(sinX);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians)
        {
            double degrees = radians * (180.0 / Math.PI);
            degrees %= 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            if (result >= 360f)
            {
                result = 0f;
            }
            return result;
        }
    }
}
