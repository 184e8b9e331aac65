using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace Quill.Crypto.Primitives;

/// <summary>
/// Ed25519 digital signature operations.
/// </summary>
public static class Ed25519
{
    /// <summary>Ed25519 public key size in bytes.</summary>
    public const int PublicKeySize = 32;

    /// <summary>Ed25519 private key size in bytes (seed + public key).</summary>
    public const int PrivateKeySize = 64;

    /// <summary>Ed25519 signature size in bytes.</summary>
    public const int SignatureSize = 64;

    /// <summary>Ed25519 seed size in bytes.</summary>
    public const int SeedSize = 32;

    /// <summary>
    /// Generates a new Ed25519 key pair.
    /// The private key includes both the seed and the public key (64 bytes total).
    /// </summary>
    public static (byte[] PublicKey, byte[] PrivateKey) GenerateKeyPair()
    {
        // This generator uses BouncyCastle's SecureRandom, not the SecureRandom class in this
        // namespace.
        var generator = new Ed25519KeyPairGenerator();
        generator.Init(new Ed25519KeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom()));
        var keyPair = generator.GenerateKeyPair();

        var privateKeyParams = (Ed25519PrivateKeyParameters)keyPair.Private;
        var publicKeyParams = (Ed25519PublicKeyParameters)keyPair.Public;

        // For a private key, GetEncoded returns the 32-byte seed, not the expanded scalar.
        var seed = privateKeyParams.GetEncoded();
        var publicKey = publicKeyParams.GetEncoded();

        // Combined private key: seed (32) + public key (32) = 64 bytes
        var privateKey = new byte[PrivateKeySize];
        Buffer.BlockCopy(seed, 0, privateKey, 0, SeedSize);
        // The layout is seed in bytes 0 to 31 and public key in bytes 32 to 63. ExtractSeed reads
        // only the first half.
        Buffer.BlockCopy(publicKey, 0, privateKey, SeedSize, PublicKeySize);

        return (publicKey, privateKey);
    }

    /// <summary>
    /// Signs a message using Ed25519.
    /// The privateKey must be 64 bytes (seed + public key) as returned by <see cref="GenerateKeyPair"/>.
    /// </summary>
    public static byte[] Sign(byte[] message, byte[] privateKey)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentNullException.ThrowIfNull(privateKey);

        // Extract the 32-byte seed from the 64-byte private key
        var seed = ExtractSeed(privateKey);
        // The key is rebuilt from the seed alone, so the public half of a 64-byte key is never
        // checked against the seed.
        var keyParams = new Ed25519PrivateKeyParameters(seed);

        var signer = new Ed25519Signer();
        signer.Init(true, keyParams);
        signer.BlockUpdate(message, 0, message.Length);
        return signer.GenerateSignature();
    }

    /// <summary>
    /// Verifies an Ed25519 signature against a message and public key.
    /// </summary>
    public static bool Verify(byte[] message, byte[] signature, byte[] publicKey)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentNullException.ThrowIfNull(signature);
        ArgumentNullException.ThrowIfNull(publicKey);

        // Any exception, such as a malformed public key or a signature of the wrong length, is
        // reported as false rather than thrown.
        try
        {
            var keyParams = new Ed25519PublicKeyParameters(publicKey);
            var verifier = new Ed25519Signer();
            verifier.Init(false, keyParams);
            verifier.BlockUpdate(message, 0, message.Length);
            return verifier.VerifySignature(signature);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// This returns the same array, not a copy, when given a 32-byte seed, so a caller that clears
    /// the result also clears the input.
    /// </summary>
    internal static byte[] ExtractSeed(byte[] privateKey)
    {
        if (privateKey.Length == SeedSize)
            return privateKey;

        if (privateKey.Length == PrivateKeySize)
        {
            var seed = new byte[SeedSize];
            Buffer.BlockCopy(privateKey, 0, seed, 0, SeedSize);
            return seed;
        }

        // Any length other than 32 or 64 is rejected.
        throw new ArgumentException($"Private key must be {SeedSize} or {PrivateKeySize} bytes.", nameof(privateKey));
    }
}
