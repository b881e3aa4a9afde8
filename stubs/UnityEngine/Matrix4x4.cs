// Stand-in for UnityEngine.Matrix4x4 (Unity engine): real math.
using System;

namespace UnityEngine
{
    /// <summary>4x4 matrix acting on column vectors; mRC is row R, column C.</summary>
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        /// <summary>Elements in column order: index = row + column * 4.</summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public Vector4 GetColumn(int index)
        {
            return new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
        }

        public void SetColumn(int index, Vector4 column)
        {
            this[0, index] = column.x;
            this[1, index] = column.y;
            this[2, index] = column.z;
            this[3, index] = column.w;
        }

        /// <summary>Translation * rotation * scale.</summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Matrix4x4 m = identity;
            Vector3 right = rotation * Vector3.right * scale.x;
            Vector3 up = rotation * Vector3.up * scale.y;
            Vector3 forward = rotation * Vector3.forward * scale.z;
            m.SetColumn(0, new Vector4(right.x, right.y, right.z, 0f));
            m.SetColumn(1, new Vector4(up.x, up.y, up.z, 0f));
            m.SetColumn(2, new Vector4(forward.x, forward.y, forward.z, 0f));
            m.SetColumn(3, new Vector4(position.x, position.y, position.z, 1f));
            return m;
        }

        public Matrix4x4 inverse { get { return Inverse(this); } }

        /// <summary>The inverse by cofactors; a singular matrix gives all zeros, as in the engine.</summary>
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            float[] a = new float[16];
            for (int i = 0; i < 16; i++) a[i] = m[i];

            float[] inv = new float[16];
            // a[row + col*4]; compute the adjugate column by column.
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    // Cofactor of element (c, r) goes to (r, c): transpose of the cofactor matrix.
                    float minor = Minor3(a, c, r);
                    inv[r + c * 4] = ((r + c) % 2 == 0 ? 1f : -1f) * minor;
                }
            }
            float det = a[0] * inv[0] + a[4] * inv[1] + a[8] * inv[2] + a[12] * inv[3];
            Matrix4x4 result = new Matrix4x4();
            if (det == 0f) return result;
            for (int i = 0; i < 16; i++) result[i] = inv[i] / det;
            return result;
        }

        // Determinant of the 3x3 left after removing the given row and column.
        private static float Minor3(float[] a, int skipRow, int skipCol)
        {
            float[] s = new float[9];
            int n = 0;
            for (int c = 0; c < 4; c++)
            {
                if (c == skipCol) continue;
                for (int r = 0; r < 4; r++)
                {
                    if (r == skipRow) continue;
                    s[n++] = a[r + c * 4];
                }
            }
            // s is column-major 3x3.
            return s[0] * (s[4] * s[8] - s[7] * s[5])
                 - s[3] * (s[1] * s[8] - s[7] * s[2])
                 + s[6] * (s[1] * s[5] - s[4] * s[2]);
        }

        /// <summary>Transforms a point, including the projective divide.</summary>
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        /// <summary>Transforms a point by the affine part only.</summary>
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        /// <summary>Transforms a direction: no translation.</summary>
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
                }
            }
            return m;
        }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }

        /// <summary>
        /// Exact here, element by element through float.Equals. Unity's == compares the four
        /// columns with Vector4's ==, which treats vectors a tiny distance apart as equal, so
        /// matrices that Unity calls equal can compare unequal in this stub.
        /// </summary>
        public static bool operator ==(Matrix4x4 a, Matrix4x4 b) { return a.Equals(b); }
        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !a.Equals(b); }

        public bool Equals(Matrix4x4 other)
        {
            for (int i = 0; i < 16; i++)
            {
                if (!this[i].Equals(other[i])) return false;
            }
            return true;
        }

        public override bool Equals(object other) { return other is Matrix4x4 && Equals((Matrix4x4)other); }
        /// <summary>
        /// HashCode.Combine is seeded per process, so these hash codes change between runs and do
        /// not match the values Unity's Matrix4x4 gives.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3)); }
    }
}
