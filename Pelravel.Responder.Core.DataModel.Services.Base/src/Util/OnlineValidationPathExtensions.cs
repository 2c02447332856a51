/*
 * String helpers that derive online validation paths from binding paths by cutting fixed-length
 * prefixes, joining a list path to a child path, and trimming the last dot-separated part.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Util;

public static class OnlineValidationPathExtensions
{
    /// <summary>
    /// Online validation paths are the same as binding paths without the leading root prefix.
    /// This just does a blind removal of the prefix (regardless of whether it's actually present)
    /// since we'll only use inside a loop where we know where we are
    /// </summary>
    public static string ToOnlineValidationPath(this string dataBindingPath)
    {
        // The first seven characters are cut, so a 10-character path keeps its last 3; a string
        // shorter than seven characters throws ArgumentOutOfRangeException.
        return dataBindingPath.Remove(0, 7);
    }

    /// <summary>
    /// Finds the list paths of the children of a list by brute force removal, same idea as above.
    /// </summary>
    public static string ToOnlineValidationListChildPath(this string dataBindingPath)
    {
        // The first two characters are cut; a string shorter than two throws
        // ArgumentOutOfRangeException.
        return dataBindingPath.Remove(0, 2);
    }

    /// <summary>
    /// Combines a list path and a field path, separated by a dot
    /// (the path need not already exist in the binding).
    /// </summary>
    public static string? CombineListPath(this string? onlinePath, string listPath)
    {
        // A null child path gives null, so callers can pass the result on without checking; "list"
        // and "name" give "list.name".
        return onlinePath == null ? null : listPath + "." + onlinePath;
    }
    
    /// <summary>
    /// Removes the final dot-separated component of a path.
    /// </summary>
    public static string RemoveFinalPathComponent(this string path)
    {
        var lastDotIndex = path.LastIndexOf('.');
        // "a.b.c" becomes "a.b"; a path with no dot makes LastIndexOf return -1, and Remove(-1)
        // throws.
        return path.Remove(lastDotIndex);
    }
}
