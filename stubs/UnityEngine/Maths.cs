// Stand-in for the Unity engine, not Unity itself: vectors, rotations and the float helpers that the scripts call.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x;

    public float y;

    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero
    {
        get { return new Vector3(0, 0, 0); }
    }

    public float sqrMagnitude
    {
        get { return this.x * this.x + this.y * this.y + this.z * this.z; }
    }

    public float magnitude
    {
        get { return MathF.Sqrt(this.sqrMagnitude); }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
        return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public override string ToString()
    {
        return string.Format("({0:F2}, {1:F2}, {2:F2})", this.x, this.y, this.z);
    }
}

public struct Quaternion
{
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

    public static Quaternion identity
    {
        get { return new Quaternion(0, 0, 0, 1); }
    }

    public static Quaternion Euler(float x, float y, float z)
    {
        return Turn(y, new Vector3(0, 1, 0)) * Turn(x, new Vector3(1, 0, 0)) * Turn(z, new Vector3(0, 0, 1));
    }

    public static Quaternion Inverse(Quaternion q)
    {
        return new Quaternion(-q.x, -q.y, -q.z, q.w);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        Vector3 t = Vector3.Cross(axis, v) * 2;
        return v + t * q.w + Vector3.Cross(axis, t);
    }

    /// <summary>
    /// Only x, y and z are printed here, so two rotations that differ just in w print alike.
    /// Unity's Quaternion.ToString also prints w.
    /// </summary>
    public override string ToString()
    {
        return new Vector3(this.x, this.y, this.z).ToString();
    }

    private static Quaternion Turn(float degrees, Vector3 axis)
    {
        float half = degrees * MathF.PI / 360;
        Vector3 v = axis * MathF.Sin(half);
        return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
    }
}

public static class Mathf
{
    public static float Abs(float f)
    {
        return MathF.Abs(f);
    }

    public static float Min(float a, float b)
    {
        return MathF.Min(a, b);
    }

    public static float Max(float a, float b)
    {
        return MathF.Max(a, b);
    }

    public static float Pow(float f, float p)
    {
        return MathF.Pow(f, p);
    }

    public static float Sign(float f)
    {
        return f >= 0 ? 1 : -1;
    }

    public static float Clamp(float value, float min, float max)
    {
        return MathF.Max(min, MathF.Min(max, value));
    }

    public static float Clamp01(float value)
    {
        return Clamp(value, 0, 1);
    }

    public static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * Clamp01(t);
    }

    public static float Repeat(float t, float length)
    {
        return Clamp(t - MathF.Floor(t / length) * length, 0, length);
    }
}
