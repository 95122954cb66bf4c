/*
 * A mutable three-dimensional vector of doubles with a fourth W component, used by the flight
 * code. The arithmetic operators return new instances and carry W along by looping over the
 * indexer, so indexes 0 to 3 are the path every component-wise operation takes. Dot, Cross, Equals
 * and the length methods use only X, Y and Z. Instances are reference objects that the properties,
 * the indexer and SetComponent change in place, so any code holding the same reference sees the
 * change.
 */
using System;
namespace BallFlight
{
    internal class Vector4
    {
        private double x;
        private double y;
        private double z;
        private double w;
        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
        public double Z
        {
            get
            {
                return z;
            }
            set
            {
                z = value;
            }
        }
        public double W
        {
            get
            {
                return w;
            }
            set
            {
                w = value;
            }
        }
        /// <summary>
        /// All four components default to zero, so new Vector4() is the origin with W = 0.
        /// </summary>
        public Vector4(double x = 0.0, double y = 0.0, double z = 0.0, double w = 0.0)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
        /// <summary>
        /// Equality compares X, Y and Z exactly as doubles and never reads W. A null argument or
        /// one that is not a Vector4 gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Vector4 other = obj as Vector4;
            return other != null && X == other.X && Y == other.Y && Z == other.Z;
        }
        /// <summary>
        /// The sum of all four components is truncated toward zero by the int cast; for example
        /// (1.5, 2, 0, 0) sums to 3.5 and hashes to 3.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(X + Y + Z + W);
        }
        public double Dot(Vector4 other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }
        /// <summary>
        /// The standard right-handed cross product of the X, Y and Z parts. The result's W stays at
        /// the constructor default of 0.
        /// </summary>
        public Vector4 Cross(Vector4 other)
        {
            Vector4 result = new Vector4();
            result.X = Y * other.Z - Z * other.Y;
            result.Y = Z * other.X - X * other.Z;
            result.Z = X * other.Y - Y * other.X;
            return result;
        }
        /// <summary>
        /// Indexes 0, 1 and 2 map to X, Y and Z. Every other index, including 3, a negative number
        /// or a large one, maps to W, so neither the getter nor the setter ever throws.
        /// </summary>
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 2:
                        return Z;
                    case 1:
                        return Y;
                    case 0:
                        return X;
                    default:
                        return W;
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        X = value;
                        break;
                    case 1:
                        Y = value;
                        break;
                    case 2:
                        Z = value;
                        break;
                    default:
                        W = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Returns the same instance, not a copy, so changing the result also changes the operand.
        /// </summary>
        public static Vector4 operator +(Vector4 v)
        {
            return v;
        }
        public static Vector4 operator -(Vector4 v)
        {
            return new Vector4(-v.X, -v.Y, -v.Z, -v.W);
        }
        /// <summary>
        /// Adds all four components, including W, through the indexer.
        /// </summary>
        public static Vector4 operator +(Vector4 left, Vector4 right)
        {
            Vector4 result = new Vector4();
            for (int i = 0; i < 4; i++)
            {
                result[i] = left[i] + right[i];
            }
            return result;
        }
        public static Vector4 operator -(Vector4 left, Vector4 right)
        {
            // Subtraction adds the negated right operand; the unary minus negates W too, so W is
            // subtracted like the others.
            return left + -right;
        }
        public static Vector4 operator *(Vector4 v, double factor)
        {
            Vector4 result = new Vector4();
            for (int i = 0; i < 4; i++)
            {
                result[i] = v[i] * factor;
            }
            return result;
        }
        public static Vector4 operator *(double factor, Vector4 v)
        {
            return v * factor;
        }
        public static Vector4 operator /(Vector4 v, double divisor)
        {
            // Divides by multiplying with the reciprocal. A divisor of 0 gives infinite
            // reciprocals, and any zero component times infinity becomes NaN.
            return v * (1.0 / divisor);
        }
        /// <summary>Method form of the indexer, as the flight code calls it.</summary>
        public double Component(int index)
        {
            return this[index];
        }
        /// <summary>
        /// Uses the indexer mapping, so any index other than 0, 1 or 2 writes W.
        /// </summary>
        public void SetComponent(int index, double value)
        {
            this[index] = value;
        }
        /// <summary>
        /// Uses only X, Y and Z; W adds nothing to the length.
        /// </summary>
        public double LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }
        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }
        /// <summary>
        /// Copies all four components and divides them by the length of X, Y and Z, so W is scaled
        /// as well. For example, (3, 4, 0, 2) has length 5 and becomes (0.6, 0.8, 0, 0.4). A
        /// zero-length vector gives NaN components.
        /// </summary>
        public Vector4 Normalized()
        {
            Vector4 result = new Vector4();
            for (int i = 0; i < 4; i++)
            {
                result[i] = this[i];
            }
            return result / Length();
        }
    }
}
