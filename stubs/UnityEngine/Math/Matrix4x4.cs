// Stand-in for Unity's Matrix4x4 (math); written for this project, not the engine's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 matrix acting on column vectors (M * v). Fields are named mRowColumn; the single
    /// index is column-major (index = row + column * 4).
    /// </summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;
        public float m01;
        public float m11;
        public float m21;
        public float m31;
        public float m02;
        public float m12;
        public float m22;
        public float m32;
        public float m03;
        public float m13;
        public float m23;
        public float m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        public bool isIdentity { get { return Equals(identity); } }

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 t = new Matrix4x4();
                for (int row = 0; row < 4; row++)
                {
                    for (int column = 0; column < 4; column++)
                    {
                        t[row, column] = this[column, row];
                    }
                }
                return t;
            }
        }

        public float determinant { get { return (float)DeterminantDouble(this); } }

        /// <summary>The inverse matrix, or the zero matrix when this one is singular.</summary>
        public Matrix4x4 inverse { get { return Inverse(this); } }

        /// <summary>The rotation part, for a matrix built from translation, rotation and scale.</summary>
        public Quaternion rotation
        {
            get { return Quaternion.LookRotation(GetColumn(2), GetColumn(1)); }
        }

        /// <summary>The length of each of the first three columns (scale of a TRS matrix).</summary>
        public Vector3 lossyScale
        {
            get
            {
                return new Vector3(((Vector3)GetColumn(0)).magnitude, ((Vector3)GetColumn(1)).magnitude,
                    ((Vector3)GetColumn(2)).magnitude);
            }
        }

        public Vector4 GetColumn(int index)
        {
            return new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
        }

        public Vector4 GetRow(int index)
        {
            return new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);
        }

        public Vector3 GetPosition()
        {
            return new Vector3(m03, m13, m23);
        }

        public void SetColumn(int index, Vector4 column)
        {
            this[0, index] = column.x;
            this[1, index] = column.y;
            this[2, index] = column.z;
            this[3, index] = column.w;
        }

        public void SetRow(int index, Vector4 row)
        {
            this[index, 0] = row.x;
            this[index, 1] = row.y;
            this[index, 2] = row.z;
            this[index, 3] = row.w;
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            this = TRS(pos, q, s);
        }

        /// <summary>Transforms a point with the full matrix, dividing by the resulting w.</summary>
        public Vector3 MultiplyPoint(Vector3 point)
        {
            float px = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            float py = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            float pz = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            float pw = m30 * point.x + m31 * point.y + m32 * point.z + m33;
            float inv = 1f / pw;
            return new Vector3(px * inv, py * inv, pz * inv);
        }

        /// <summary>Transforms a point with the affine part (rotation, scale, translation) only.</summary>
        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);
        }

        /// <summary>Transforms a direction (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 vector)
        {
            return new Vector3(
                m00 * vector.x + m01 * vector.y + m02 * vector.z,
                m10 * vector.x + m11 * vector.y + m12 * vector.z,
                m20 * vector.x + m21 * vector.y + m22 * vector.z);
        }

        /// <summary>Translation * Rotation * Scale: scales, then rotates, then moves a point.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            return m;
        }

        public static Matrix4x4 Translate(Vector3 vector)
        {
            Matrix4x4 m = identity;
            m.m03 = vector.x;
            m.m13 = vector.y;
            m.m23 = vector.z;
            return m;
        }

        public static Matrix4x4 Scale(Vector3 vector)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = vector.x;
            m.m11 = vector.y;
            m.m22 = vector.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>The rotation matrix of q (q is used as given; pass a unit quaternion).</summary>
        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;

            Matrix4x4 m = new Matrix4x4();
            m.m00 = 1f - (yy + zz);
            m.m10 = xy + wz;
            m.m20 = xz - wy;
            m.m01 = xy - wz;
            m.m11 = 1f - (xx + zz);
            m.m21 = yz + wx;
            m.m02 = xz + wy;
            m.m12 = yz - wx;
            m.m22 = 1f - (xx + yy);
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 Transpose(Matrix4x4 m)
        {
            return m.transpose;
        }

        public static float Determinant(Matrix4x4 m)
        {
            return m.determinant;
        }

        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double[] a = new double[16];
            for (int i = 0; i < 16; i++)
            {
                a[i] = m[i];
            }
            // a is column-major: a[row + column * 4]. Gauss-Jordan elimination with partial pivoting.
            double[] inv = new double[16];
            for (int i = 0; i < 4; i++)
            {
                inv[i + i * 4] = 1.0;
            }
            for (int column = 0; column < 4; column++)
            {
                int pivot = column;
                double best = Math.Abs(a[column + column * 4]);
                for (int row = column + 1; row < 4; row++)
                {
                    double candidate = Math.Abs(a[row + column * 4]);
                    if (candidate > best)
                    {
                        best = candidate;
                        pivot = row;
                    }
                }
                if (best < 1e-30)
                {
                    return zero;
                }
                if (pivot != column)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        double t = a[column + k * 4];
                        a[column + k * 4] = a[pivot + k * 4];
                        a[pivot + k * 4] = t;
                        t = inv[column + k * 4];
                        inv[column + k * 4] = inv[pivot + k * 4];
                        inv[pivot + k * 4] = t;
                    }
                }
                double scale = 1.0 / a[column + column * 4];
                for (int k = 0; k < 4; k++)
                {
                    a[column + k * 4] *= scale;
                    inv[column + k * 4] *= scale;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row == column)
                    {
                        continue;
                    }
                    double factor = a[row + column * 4];
                    if (factor == 0.0)
                    {
                        continue;
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        a[row + k * 4] -= factor * a[column + k * 4];
                        inv[row + k * 4] -= factor * inv[column + k * 4];
                    }
                }
            }
            Matrix4x4 result = new Matrix4x4();
            for (int i = 0; i < 16; i++)
            {
                result[i] = (float)inv[i];
            }
            return result;
        }

        private static double DeterminantDouble(Matrix4x4 m)
        {
            // Laplace expansion along 2x2 minors of the first two rows and the last two rows.
            double s0 = (double)m.m00 * m.m11 - (double)m.m10 * m.m01;
            double s1 = (double)m.m00 * m.m12 - (double)m.m10 * m.m02;
            double s2 = (double)m.m00 * m.m13 - (double)m.m10 * m.m03;
            double s3 = (double)m.m01 * m.m12 - (double)m.m11 * m.m02;
            double s4 = (double)m.m01 * m.m13 - (double)m.m11 * m.m03;
            double s5 = (double)m.m02 * m.m13 - (double)m.m12 * m.m03;
            double c5 = (double)m.m22 * m.m33 - (double)m.m32 * m.m23;
            double c4 = (double)m.m21 * m.m33 - (double)m.m31 * m.m23;
            double c3 = (double)m.m21 * m.m32 - (double)m.m31 * m.m22;
            double c2 = (double)m.m20 * m.m33 - (double)m.m30 * m.m23;
            double c1 = (double)m.m20 * m.m32 - (double)m.m30 * m.m22;
            double c0 = (double)m.m20 * m.m31 - (double)m.m30 * m.m21;
            return s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 result = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    result[row, column] = lhs[row, 0] * rhs[0, column] + lhs[row, 1] * rhs[1, column]
                        + lhs[row, 2] * rhs[2, column] + lhs[row, 3] * rhs[3, column];
                }
            }
            return result;
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
        {
            return new Vector4(
                lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w,
                lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w,
                lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w,
                lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w);
        }

        /// <summary>Exact equality of all sixteen entries.</summary>
        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Equals(Matrix4x4 other)
        {
            return GetColumn(0).Equals(other.GetColumn(0)) && GetColumn(1).Equals(other.GetColumn(1))
                && GetColumn(2).Equals(other.GetColumn(2)) && GetColumn(3).Equals(other.GetColumn(3));
        }

        public override bool Equals(object other)
        {
            return other is Matrix4x4 m && Equals(m);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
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
            string text = "";
            for (int row = 0; row < 4; row++)
            {
                text += this[row, 0].ToString(format, formatProvider) + "\t" + this[row, 1].ToString(format, formatProvider)
                    + "\t" + this[row, 2].ToString(format, formatProvider) + "\t"
                    + this[row, 3].ToString(format, formatProvider) + "\n";
            }
            return text;
        }
    }
}
