using System.Security.Cryptography;

namespace Quill.Crypto.Primitives;

/// <summary>
/// AES-256-GCM authenticated encryption and decryption.
/// </summary>
public static class Aes256Gcm
{
    /// <summary>Required key size for AES-256-GCM (32 bytes).</summary>
    public const int KeySize = 32;

    /// <summary>Required nonce size for AES-256-GCM (12 bytes).</summary>
    public const int NonceSize = 12;

    /// <summary>GCM authentication tag size (16 bytes).</summary>
    public const int TagSize = 16;

    /// <summary>
    /// Encrypts plaintext using AES-256-GCM.
    /// Output format: [nonce (12)] [ciphertext (n)] [tag (16)]
    /// </summary>
    public static byte[] Encrypt(byte[] plaintext, byte[] key, byte[]? additionalData = null)
    {
        ArgumentNullException.ThrowIfNull(plaintext);
        ArgumentNullException.ThrowIfNull(key);

        if (key.Length != KeySize)
            throw new ArgumentException($"Key must be {KeySize} bytes.", nameof(key));

        var nonce = new byte[NonceSize];
        // A fresh random 96-bit nonce is used for each call, so reusing a key stays safe only
        // while the number of messages per key is well below the birthday bound.
        RandomNumberGenerator.Fill(nonce);

        var ciphertext = new byte[plaintext.Length];
        var tag = new byte[TagSize];

        // AesGcm also checks the key size, but the explicit check above gives a clearer error
        // message.
        using var aesGcm = new AesGcm(key, TagSize);
        aesGcm.Encrypt(nonce, plaintext, ciphertext, tag, additionalData);

        // For example, 5 bytes of plaintext produce 12 + 5 + 16 = 33 bytes of output.
        var result = new byte[NonceSize + ciphertext.Length + TagSize];
        Buffer.BlockCopy(nonce, 0, result, 0, NonceSize);
        Buffer.BlockCopy(ciphertext, 0, result, NonceSize, ciphertext.Length);
        Buffer.BlockCopy(tag, 0, result, NonceSize + ciphertext.Length, TagSize);

        return result;
    }

    /// <summary>
    /// Decrypts data that was encrypted with <see cref="Encrypt"/>.
    /// Input format: [nonce (12)] [ciphertext (n)] [tag (16)]
    /// </summary>
    public static byte[] Decrypt(byte[] ciphertextWithNonceAndTag, byte[] key, byte[]? additionalData = null)
    {
        ArgumentNullException.ThrowIfNull(ciphertextWithNonceAndTag);
        ArgumentNullException.ThrowIfNull(key);

        if (key.Length != KeySize)
            throw new ArgumentException($"Key must be {KeySize} bytes.", nameof(key));

        // 28 bytes is the smallest valid input and decodes to an empty plaintext.
        if (ciphertextWithNonceAndTag.Length < NonceSize + TagSize)
            throw new ArgumentException("Ciphertext is too short.", nameof(ciphertextWithNonceAndTag));

        var nonce = ciphertextWithNonceAndTag.AsSpan(0, NonceSize);
        var ciphertextLen = ciphertextWithNonceAndTag.Length - NonceSize - TagSize;
        var ciphertext = ciphertextWithNonceAndTag.AsSpan(NonceSize, ciphertextLen);
        var tag = ciphertextWithNonceAndTag.AsSpan(NonceSize + ciphertextLen, TagSize);

        var plaintext = new byte[ciphertextLen];

        using var aesGcm = new AesGcm(key, TagSize);
        // If the tag does not match, or the additional data differs from what was used to encrypt,
        // this throws AuthenticationTagMismatchException.
        aesGcm.Decrypt(nonce, ciphertext, tag, plaintext, additionalData);

        return plaintext;
    }

    /// <summary>
    /// Generates a cryptographically secure random key of the correct size for AES-256.
    /// </summary>
    public static byte[] GenerateKey()
    {
        var key = new byte[KeySize];
        RandomNumberGenerator.Fill(key);
        return key;
    }
}
