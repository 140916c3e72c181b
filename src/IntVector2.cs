/*
 * Serializable mutable integer pair with a copy constructor. Equals(IntVector2) compares values,
 * but because it overloads rather than overrides, object.Equals and GetHashCode still use
 * reference identity.
 */
using System;
using UnityEngine;

[Serializable]
public class IntVector2
{
    [SerializeField] private int m_x;
    [SerializeField] private int m_y;
    
    public IntVector2(int x, int y)    {    m_x = x;    m_y = y;    }
    public IntVector2(IntVector2 other) { m_x = other.X; m_y = other.Y; }

    public int X     { get { return m_x; } set { m_x = value; } }
    public int Y     { get { return m_y; } set { m_y = value; } }

    public bool Equals(IntVector2 other) { return null != other && X == other.X && Y == other.Y; }
}
