/*
 * Immutable value that tells the panel where to draw its "+N" label (XPos, YPos) and what N is.
 * Equality and hashing go field by field, so two instances built from the same three numbers
 * compare equal.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public readonly struct OverflowRenderInfo : IEquatable<OverflowRenderInfo>
{
    public OverflowRenderInfo(double xPos, double yPos, int invisibleItemCount)
    {
        XPos = xPos;
        YPos = yPos;
        InvisibleItemCount = invisibleItemCount;
    }

    public double XPos { get; }
    public double YPos { get; }
    public int InvisibleItemCount { get; }

    /// <summary>
    /// A zero count means OnRender draws no label.
    /// </summary>
    public static OverflowRenderInfo Default => new(0d, 0d, 0);

    public override bool Equals(object? obj)
    {
        if (obj is OverflowRenderInfo overflowRenderInfo)
        {
            return Equals(overflowRenderInfo);
        }

        return false;
    }

    public bool Equals(OverflowRenderInfo other)
    {
        // double.Equals treats two NaN coordinates as equal, which the == operator would not.
        return other.InvisibleItemCount == InvisibleItemCount &&
               other.XPos.Equals(XPos) &&
               other.YPos.Equals(YPos);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(XPos, YPos, InvisibleItemCount);
    }
}
