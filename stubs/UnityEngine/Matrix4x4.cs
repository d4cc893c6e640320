// Plain stand-in for the Unity engine (UnityEngine.Matrix4x4), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine {
	// Column vectors; mRC is row R, column C; the single index is column-major (row + column * 4).
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4> {
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity { get { var m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1; return m; } }

		public float this[int row, int column] { get => this[row + column * 4]; set => this[row + column * 4] = value; }
		public float this[int i] {
			get => i switch {
				0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
				8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
				_ => throw new IndexOutOfRangeException("Invalid matrix index!")
			};
			set {
				switch (i) {
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public Vector4 GetColumn(int c) => new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]);
		public void SetColumn(int c, Vector4 v) { this[0, c] = v.x; this[1, c] = v.y; this[2, c] = v.z; this[3, c] = v.w; }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			var m = identity;
			m.SetColumn(0, q * Vector3.right * s.x);
			m.SetColumn(1, q * Vector3.up * s.y);
			m.SetColumn(2, q * Vector3.forward * s.z);
			m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1));
			return m;
		}

		// OpenGL-style projections, as Unity's: the camera looks down -z, clip z in -1..1.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar) {
			float f = 1 / MathF.Tan(fov * Mathf.Deg2Rad / 2), d = zNear - zFar;
			var m = new Matrix4x4();
			m.m00 = f / aspect; m.m11 = f;
			m.m22 = (zFar + zNear) / d; m.m23 = 2 * zFar * zNear / d; m.m32 = -1;
			return m;
		}
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) {
			var m = identity;
			m.m00 = 2 / (right - left); m.m03 = -(right + left) / (right - left);
			m.m11 = 2 / (top - bottom); m.m13 = -(top + bottom) / (top - bottom);
			m.m22 = -2 / (zFar - zNear); m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}

		// Gauss-Jordan with partial pivoting; zero when singular, as Unity.
		public Matrix4x4 inverse {
			get {
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, r + 4] = 1;
				}
				for (int c = 0; c < 4; c++) {
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-12) return zero;
					for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
					double d = a[c, c];
					for (int k = 0; k < 8; k++) a[c, k] /= d;
					for (int r = 0; r < 4; r++) {
						if (r == c || a[r, c] == 0) continue;
						double f = a[r, c];
						for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
					}
				}
				var m = new Matrix4x4();
				for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, c + 4];
				return m;
			}
		}

		public Vector3 MultiplyPoint(Vector3 p) {
			Vector4 v = this * new Vector4(p.x, p.y, p.z, 1);
			return new Vector3(v.x, v.y, v.z) / v.w;
		}
		public Vector3 MultiplyPoint3x4(Vector3 p) => (Vector3)(this * new Vector4(p.x, p.y, p.z, 1));
		public Vector3 MultiplyVector(Vector3 p) => (Vector3)(this * new Vector4(p.x, p.y, p.z, 0));

		public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
			m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
			m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
			m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
			m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			var m = new Matrix4x4();
			for (int c = 0; c < 4; c++) m.SetColumn(c, a * b.GetColumn(c));
			return m;
		}

		/// <summary>
		/// Equality here compares every entry exactly, whereas Unity's == compares each column with
		/// Vector4's approximate ==, so two matrices that differ only by tiny rounding are unequal
		/// here but equal in Unity.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);
		public bool Equals(Matrix4x4 o) {
			for (int i = 0; i < 16; i++) if (!this[i].Equals(o[i])) return false;
			return true;
		}
		public override bool Equals(object o) => o is Matrix4x4 m && Equals(m);
		public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
		/// <summary>
		/// Each row prints as a Vector4 here, whereas Unity prints the sixteen entries with five
		/// decimals, tab-separated within each row.
		/// </summary>
		public override string ToString() => GetRow(0) + "\n" + GetRow(1) + "\n" + GetRow(2) + "\n" + GetRow(3) + "\n";
		public Vector4 GetRow(int r) => new Vector4(this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
	}
}
