using System.Security.Cryptography;

namespace Quill.Crypto.Primitives;

/// <summary>
/// Cryptographically secure random number generation.
/// </summary>
public static class SecureRandom
{
    /// <summary>
    /// Generates a byte array filled with random bytes.
    /// </summary>
    public static byte[] GenerateBytes(int count)
    {
        // Zero is rejected along with negative counts, so an empty array is never returned.
        if (count <= 0)
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be positive.");

        var bytes = new byte[count];
        RandomNumberGenerator.Fill(bytes);
        return bytes;
    }

    /// <summary>
    /// Generates a random unsigned 32-bit integer.
    /// </summary>
    public static uint GenerateUInt32()
    {
        // BitConverter uses the platform's byte order, but for random bytes every value is equally
        // likely either way.
        return BitConverter.ToUInt32(GenerateBytes(4), 0);
    }
}
