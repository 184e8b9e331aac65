using System.Security.Cryptography;

namespace Quill.Crypto.Primitives;

/// <summary>
/// Constant-time comparison utilities to prevent timing attacks.
/// </summary>
public static class ConstantTime
{
    /// <summary>
    /// Compares two byte arrays in constant time.
    /// Returns true if the arrays are equal.
    /// </summary>
    public static bool Equals(byte[]? a, byte[]? b)
    {
        // Two nulls count as equal, and one null does not equal a non-null array.
        if (a == null || b == null)
            return a == null && b == null;

        // The length check returns early, so the timing reveals whether the lengths match but not
        // the contents.
        if (a.Length != b.Length)
            return false;

        return CryptographicOperations.FixedTimeEquals(a, b);
    }

    /// <summary>
    /// Zeroes a byte array in a way that the compiler will not optimize away.
    /// </summary>
    public static void ZeroMemory(byte[]? data)
    {
        if (data == null)
            return;

        CryptographicOperations.ZeroMemory(data);
    }
}
