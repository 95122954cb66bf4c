// The room-space vector in metres. Z points at the screen, X sideways and Y up.
using System;
using Newtonsoft.Json;

namespace PRIBEVIO.ScreenAPIMath
{
    public class Vector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector()
        {
        }

        public Vector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>0, 1 and 2 select X, Y and Z.</summary>
        [JsonIgnore]
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    // Any index outside 0 to 2 throws rather than wrapping around.
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Euclidean length; for (3, 4, 0) it gives 5.
        /// </summary>
        public double magnitude()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public Vector Clone()
        {
            return new Vector(X, Y, Z);
        }

        /// <summary>
        /// The operators always return a new vector and leave their operands unchanged; a null
        /// operand throws.
        /// </summary>
        public static Vector operator +(Vector a, Vector b)
        {
            return new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector operator *(Vector v, double factor)
        {
            return new Vector(v.X * factor, v.Y * factor, v.Z * factor);
        }

        /// <summary>
        /// Lets the factor stand on either side, so 2 * v equals v * 2.
        /// </summary>
        public static Vector operator *(double factor, Vector v)
        {
            return v * factor;
        }

        public override string ToString()
        {
            // Formats with the current culture, so the decimal separator may be a comma.
            return string.Format("({0}, {1}, {2})", X, Y, Z);
        }
    }
}
