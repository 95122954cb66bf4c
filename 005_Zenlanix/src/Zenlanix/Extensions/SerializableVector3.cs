// A Vector3 that JSON can write and read (trajectory points, impact offset).
using System;
using UnityEngine;

namespace Zenlanix.Extensions
{
    [Serializable]
    public struct SerializableVector3
    {
        public float x;
        public float y;
        public float z;

        public SerializableVector3(float rX, float rY, float rZ)
        {
            x = rX;
            y = rY;
            z = rZ;
        }

        public override string ToString()
        {
            return $"[{x}, {y}, {z}]";
        }

        public static SerializableVector3 operator -(SerializableVector3 a, SerializableVector3 b)
        {
            return new SerializableVector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static implicit operator Vector3(SerializableVector3 rValue)
        {
            return new Vector3(rValue.x, rValue.y, rValue.z);
        }

        public static implicit operator SerializableVector3(Vector3 rValue)
        {
            return new SerializableVector3(rValue.x, rValue.y, rValue.z);
        }
    }
}
