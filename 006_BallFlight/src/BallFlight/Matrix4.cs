/*
 * Holds a 4x4 matrix as four Vector4 entries, which default to the identity, and offers exact
 * comparison, a vector transform, a product of the upper 3x3 parts and a transpose. m[i][j] reads
 * entry j of stored vector i, and both products treat stored vector i as row i, so the transform's
 * X is the dot product of Columns[0] with the whole input vector.
 */
using System;

namespace BallFlight
{
    class Matrix4
    {
        private Vector4[] m_v4d;
        public Vector4[] Columns
        {
            get
            {
                return m_v4d;
            }
            set
            {
                m_v4d = value;
            }
        }

        /// <summary>
        /// Each null argument is replaced by the matching identity column, so new Matrix4() is the
        /// identity and a caller may override only some columns.
        /// </summary>
        public Matrix4(Vector4 v1 = null, Vector4 v2 = null, Vector4 v3 = null, Vector4 v4 = null)
        {
            if (v1 == null)
                v1 = new Vector4(1, 0, 0, 0);

            if (v2 == null)
                v2 = new Vector4(0, 1, 0, 0);

            if (v3 == null)
                v3 = new Vector4(0, 0, 1, 0);

            if (v4 == null)
                v4 = new Vector4(0, 0, 0, 1);

            Columns = new Vector4[4];

            Columns[0] = v1;
            Columns[1] = v2;
            Columns[2] = v3;
            Columns[3] = v4;
        }
        public override bool Equals(System.Object obj)
        {
            Matrix4 mat = obj as Matrix4;
            // All 16 entries are compared exactly with !=, so values that differ only by rounding
            // make the matrices unequal.
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    if (Columns[i][j] != mat.Columns[i][j])
                        return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public Vector4 this[int i]
        {
            get
            {
                return Columns[i];
            }
            set
            {
                Columns[i] = value;
            }
        }

        // apply the matrix transformation function to the vector
        public static Vector4 operator *(Matrix4 a, Vector4 b)
        {
            Vector4 returnValue = new Vector4(0, 0, 0, 0);
            // Only X, Y and Z are accumulated, each over all four input components, so the fourth
            // stored vector never contributes. With identity columns and b = (2, 3, 4, 1), the
            // result is (2, 3, 4, 1).
            for (int iter = 0; iter < 4; iter++)
            {
                returnValue.X += ((a[0])[iter] * b[iter]);
                returnValue.Y += ((a[1])[iter] * b[iter]);
                returnValue.Z += ((a[2])[iter] * b[iter]);
            }
            // W passes through from the input unchanged.
            returnValue.W = b.W;
            return returnValue;
        }

        // multiply the upper 3x3 parts of two matrices
        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            // The result starts as the identity, so its fourth row and column stay (0, 0, 0, 1)
            // whatever the inputs are; only entries [0..2][0..2] are overwritten.
            Matrix4 mat = new Matrix4(null, null, null, null);
            for (int iter = 0; iter <= 2; iter++)
            {
                for (int column = 0; column <= 2; column++)
                {
                    double sum = 0.0;
                    for (int k = 0; k <= 2; k++)
                    {
                        sum += a[iter][k] * b[k][column];
                    }
                    mat[iter][column] = sum;
                }
            }
            return mat;
        }

        // transpose matrix
        public Matrix4 Transpose()
        {
            // Every entry of this matrix is written to the swapped position of a new matrix, and
            // this matrix is left unchanged.
            Matrix4 returnValue = new Matrix4(null, null, null, null);
            for (int iter = 0; iter < 4; iter++)
            {
                for (int j = 0; j < 4; j++)
                {
                    returnValue[j][iter] = (this[iter])[j];
                }
            }
            return returnValue;
        }
    }
}
