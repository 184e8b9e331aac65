using System.Security.Cryptography;

namespace Quill.Crypto.Primitives;

/// <summary>
/// HMAC-based Key Derivation Function using SHA-256 (RFC 5869).
/// </summary>
public static class HkdfSha256
{
    /// <summary>
    /// Derives key material using HKDF (Extract-then-Expand).
    /// </summary>
    /// <param name="inputKeyMaterial">The initial key material (IKM).</param>
    /// <param name="salt">Optional salt value.</param>
    /// <param name="info">Optional context/application-specific information.</param>
    /// <param name="outputLength">Desired output length in bytes (max 255 * 32).</param>
    public static byte[] DeriveKey(byte[] inputKeyMaterial, byte[]? salt, byte[]? info, int outputLength = 32)
    {
        // A null salt becomes 32 zero bytes, which matches HKDF's rule that a missing salt means
        // HashLen zeros.
        ArgumentNullException.ThrowIfNull(inputKeyMaterial);

        salt ??= new byte[32];
        info ??= [];

        // HKDF.DeriveKey throws if outputLength is less than 1 or more than 8160 (255 × 32).
        return HKDF.DeriveKey(HashAlgorithmName.SHA256, inputKeyMaterial, outputLength, salt, info);
    }

    /// <summary>
    /// Performs only the Extract step of HKDF: PRK = HMAC-Hash(salt, IKM).
    /// </summary>
    public static byte[] Extract(byte[]? salt, byte[] inputKeyMaterial)
    {
        ArgumentNullException.ThrowIfNull(inputKeyMaterial);
        salt ??= new byte[32];
        // The result is always 32 bytes, the length of a SHA-256 output.
        return HKDF.Extract(HashAlgorithmName.SHA256, inputKeyMaterial, salt);
    }

    /// <summary>
    /// Performs only the Expand step of HKDF.
    /// </summary>
    /// <param name="prk">Pseudorandom key from the Extract step.</param>
    /// <param name="info">Optional context/application-specific information.</param>
    /// <param name="outputLength">Desired output length in bytes (max 255 * 32).</param>
    public static byte[] Expand(byte[] prk, byte[]? info, int outputLength = 32)
    {
        ArgumentNullException.ThrowIfNull(prk);
        info ??= [];

        // The prk must be at least 32 bytes, or HKDF.Expand throws.
        return HKDF.Expand(HashAlgorithmName.SHA256, prk, outputLength, info);
    }
}
