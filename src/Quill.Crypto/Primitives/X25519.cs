using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;

namespace Quill.Crypto.Primitives;

/// <summary>
/// X25519 key agreement (Diffie-Hellman using Curve25519).
/// </summary>
public static class X25519
{
    /// <summary>X25519 public key size in bytes.</summary>
    public const int PublicKeySize = 32;

    /// <summary>X25519 private key size in bytes.</summary>
    public const int PrivateKeySize = 32;

    /// <summary>X25519 shared secret size in bytes.</summary>
    public const int SharedSecretSize = 32;

    /// <summary>
    /// Generates a new X25519 key pair.
    /// </summary>
    public static (byte[] PublicKey, byte[] PrivateKey) GenerateKeyPair()
    {
        var generator = new X25519KeyPairGenerator();
        // Generation uses BouncyCastle's SecureRandom. Both keys come back as 32-byte encodings,
        // and the private one is unclamped raw bytes.
        generator.Init(new X25519KeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom()));
        var keyPair = generator.GenerateKeyPair();

        var publicKeyParams = (X25519PublicKeyParameters)keyPair.Public;
        var privateKeyParams = (X25519PrivateKeyParameters)keyPair.Private;

        return (publicKeyParams.GetEncoded(), privateKeyParams.GetEncoded());
    }

    /// <summary>
    /// Computes the X25519 shared secret from a local private key and a remote public key.
    /// </summary>
    public static byte[] ComputeSharedSecret(byte[] privateKey, byte[] publicKey)
    {
        ArgumentNullException.ThrowIfNull(privateKey);
        ArgumentNullException.ThrowIfNull(publicKey);

        if (privateKey.Length != PrivateKeySize)
            throw new ArgumentException($"Private key must be {PrivateKeySize} bytes.", nameof(privateKey));
        if (publicKey.Length != PublicKeySize)
            throw new ArgumentException($"Public key must be {PublicKeySize} bytes.", nameof(publicKey));

        // The private key is taken as 32 raw bytes, and X25519 clamps the scalar when the
        // agreement is computed.
        var privKeyParams = new X25519PrivateKeyParameters(privateKey);
        var pubKeyParams = new X25519PublicKeyParameters(publicKey);

        var agreement = new X25519Agreement();
        agreement.Init(privKeyParams);

        var sharedSecret = new byte[agreement.AgreementSize];
        // CalculateAgreement throws if the result is all zeros, which happens with low-order
        // public keys.
        agreement.CalculateAgreement(pubKeyParams, sharedSecret, 0);

        return sharedSecret;
    }
}
