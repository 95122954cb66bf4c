using System;
using PRIBEVIO.Resources;

namespace PRIBEVIO
{

    public class Vector3d
    {
        public Vector3d()
        {
        }

        /// <summary>
        /// Because a parameterless constructor also exists, new Vector3d() binds to that one. Both
        /// give (0, 0, 0).
        /// </summary>
        public Vector3d(double xParam = 0, double yParam = 0, double zParam = 0)
        {
            x = xParam;
            y = yParam;
            z = zParam;
        }

        public Vector3d(Vector3d v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        /// <summary>
        /// Axes are reordered: x takes Z_meters, y takes X_meters and z takes Y_meters, so
        /// BallPosition's Y becomes the z component here.
        /// </summary>
        public Vector3d(BallPosition p1)
        {
            x = p1.Z_meters;
            y = p1.X_meters;
            z = p1.Y_meters;
        }

        private const string k_Normalize_ERROR_MagnitudeTooSmall = "Normalize ERROR Cannot normalize zero magnitude vector";
        private const string k_Normalize_ERROR_MagnitudeIsNaN = "Normalize ERROR Cannot normalize NaN magnitude vector";

        /// <summary>The x-value of the vector.</summary>
        public double x;
        /// <summary>The y-value of the vector.</summary>
        public double y;
        /// <summary>The z-value of the vector.</summary>
        public double z;

        /// <summary>Minimal float value to compare non-zero vectorfigures against.</summary>
        public static double MinMagnitude = 0.0001;

        /// <summary>Shortcut for an origin vector (0, 0, 0).</summary>
        public static readonly Vector3d Origin = new Vector3d(0, 0, 0);
        /// <summary>Shortcut for an x-axis vector (1, 0, 0).</summary>
        public static readonly Vector3d XAxis = new Vector3d(1, 0, 0);
        /// <summary>Shortcut for an y-axis vector (0, 1, 0).</summary>
        public static readonly Vector3d YAxis = new Vector3d(0, 1, 0);
        /// <summary>Shortcut for an z-axis vector (0, 0, 1).</summary>
        public static readonly Vector3d ZAxis = new Vector3d(0, 0, 1);
        /// <summary>Shortcut for an NaN vector (NaN, NaN, NaN).</summary>
        public static readonly Vector3d NaN = new Vector3d(double.NaN, double.NaN, double.NaN);

        /// <summary>The squared magnitude of the vector.</summary>
        public double MagnitudeSquared
        {
            get
            {
                return x * x + y * y + z * z;
            }
        }

        /// <summary>The magnitude (or weight, or length) of the vector.</summary>
        public double Magnitude
        {
            get { return Math.Sqrt(MagnitudeSquared); }
        }

        /// <summary>Get a normalized instance of the vector.</summary>
        /// <param name="v1">Source vector.</param>
        public static Vector3d Normalize(Vector3d v1, bool throwException = false)
        {
            double magnitude = v1.Magnitude;
            // NaN fails every comparison, so a NaN magnitude passes this test and is caught by the
            // check below. The order of the two tests matters.
            if (magnitude < MinMagnitude)
            {
                if (throwException)
                    throw new Exception(k_Normalize_ERROR_MagnitudeTooSmall);
                // Returns the shared static Origin itself, not a new vector, so changing its
                // public fields would change Origin everywhere. The same holds for NaN below.
                return Origin;
            }
            else
            {
                if (double.IsNaN(magnitude))
                {
                    if (throwException)
                        throw new Exception(k_Normalize_ERROR_MagnitudeIsNaN);
                    return NaN;
                }
                else
                {
                    // Multiplies by the reciprocal, so (3, 4, 0) with magnitude 5 becomes (0.6,
                    // 0.8, 0).
                    magnitude = 1.0 / magnitude;
                    return new Vector3d(v1.x * magnitude, v1.y * magnitude, v1.z * magnitude);
                }
            }
        }

        /// <summary>Get a normalized instance of the vector.</summary>
        public Vector3d Normalize(bool throwException = false)
        {
            return Normalize(this, throwException);
        }

        /// <summary>The sum of two vectors (vector addition).</summary>
        /// <remarks>Vectors can have negative components so a "difference" would simply be addition of opposites.</remarks>
        /// <param name="v1">Source vector.</param>
        /// <param name="v2">Right-hand vector.</param>
        /// <returns>New vector with the values of the two added.</returns>
        public static Vector3d operator +(Vector3d v1, Vector3d v2)
        {
            return new Vector3d(v1.x + v2.x, v1.y + v2.y, v1.z + v2.z);
        }

        /// <summary>The positive of a vector. A copy of the source values.</summary>
        /// <param name="v1">Source vector.</param>
        public static Vector3d operator +(Vector3d v1)
        {
            return new Vector3d(v1.x, v1.y, v1.z);
        }

        /// <summary>The difference of two vectors (vector subtraction).</summary>
        /// <param name="v1">Source vector.</param>
        /// <param name="v2">Right-hand vector.</param>
        /// <returns>New vector with the values of the two subtracted.</returns>
        public static Vector3d operator -(Vector3d v1, Vector3d v2)
        {
            return new Vector3d(v1.x - v2.x, v1.y - v2.y, v1.z - v2.z);
        }

        /// <summary>The negative of a vector.</summary>
        /// <param name="v1">Source vector.</param>
        public static Vector3d operator -(Vector3d v1)
        {
            return new Vector3d(-v1.x, -v1.y, -v1.z);
        }

        /// <summary>Scales a vector by a certain amount.</summary>
        /// <param name="v1">Source vector.</param>
        /// <param name="scale">Valid float valud scale factor.</param>
        public static Vector3d operator *(Vector3d v1, double scale)
        {
            return new Vector3d(v1.x * scale, v1.y * scale, v1.z * scale);
        }

        /// <summary>Scales a vector by a certain amount.</summary>
        /// <param name="scale">Valid float valud scale factor.</param>
        /// <param name="v1">Source vector.</param>
        public static Vector3d operator *(double scale, Vector3d v1)
        {
            return v1 * scale;
        }

        /// <summary>Divides one vector by a divisor.</summary>
        /// <param name="v1">Source vector.</param>
        /// <param name="scale">Divisor.</param>
        public static Vector3d operator /(Vector3d v1, double scale)
        {
            return new Vector3d(v1.x / scale, v1.y / scale, v1.z / scale);
        }

        /// <summary>Returns the DOT product of two vectors.</summary>
        /// <param name="v1">Source vector.</param>
        /// <param name="v2">Right-hand vector.</param>
        /// <returns>A valid float value in question.</returns>
        public static double DotProduct(Vector3d v1, Vector3d v2)
        {
            return (v1.x * v2.x + v1.y * v2.y + v1.z * v2.z);
        }

        public double DotProduct(Vector3d v2)
        {
            return DotProduct(this, v2);
        }

        /// <summary>Returns the CROSS product of two vectors.</summary>
        /// <param name="v1">Source vector.</param>
        /// <param name="v2">Right-hand vector.</param>
        /// <returns>New vector with the values of the two multiplied.</returns>
        public static Vector3d CrossProduct(Vector3d v1, Vector3d v2)
        {
            // Right-handed, so XAxis × YAxis gives ZAxis.
            return new Vector3d()
            {
                x = (v1.y * v2.z - v1.z * v2.y),
                y = (v1.z * v2.x - v1.x * v2.z),
                z = (v1.x * v2.y - v1.y * v2.x)
            };
        }

        public Vector3d CrossProduct(Vector3d v2)
        {
            return CrossProduct(this, v2);
        }

        public static bool IsNaN(Vector3d v1)
        {
            return ((double.IsNaN(v1.x) || double.IsNaN(v1.y)) || double.IsNaN(v1.z));
        }

        public bool IsNaN()
        {
            return IsNaN(this);
        }

        public static double GetDescentAngle(Vector3d p1, Vector3d p2, bool logit = false)
        {
            // The direction runs from p1 to p2.
            return GetDescentAngle(p2 - p1, logit);
        }

        /// <summary>The angle of descent between the vectors.</summary>
        public static double GetDescentAngle(Vector3d v, bool logit = false)
        {
            // Measures the angle in degrees between v and its projection onto the x-y plane. It is
            // always 0 to 90, since the cross magnitude is never negative; for example, (1, 0, -1)
            // gives 45. A zero-length v throws here, while the horizontal part uses the
            // non-throwing form.
            Vector3d tempNorm = v.Normalize(true);
            Vector3d v3 = new Vector3d(tempNorm.x, tempNorm.y, 0);
            v3 = v3.Normalize();
            double dot = tempNorm.DotProduct(v3);
            // atan2 of the cross magnitude and the dot product keeps precision at small and
            // near-right angles where acos would lose it.
            double angle = (v3.MagnitudeSquared == 0) ? Math.PI / 2 : Math.Atan2(tempNorm.CrossProduct(v3).Magnitude, dot);

            angle = angle * 180 / Math.PI;
            if (logit)
            {
                DeviceAPI.LogAlways(string.Format(StringTable.GetString37(), v, angle));
            }
            return angle;
        }
        /// <summary>Method to print out debug strings.</summary>
        public override string ToString()
        {
            return string.Format(StringTable.GetString38(), x, y, z);
        }
    }
}
