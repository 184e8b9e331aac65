using Quill.Crypto.Primitives;

namespace Quill.Crypto.X3DH;

/// <summary>
/// Implements the X3DH key agreement protocol.
/// https://signal.org/docs/specifications/x3dh/
/// </summary>
public static class X3DHProtocol
{
    /// <summary>
    /// Changing this string changes every derived secret, so both sides must use the same value or
    /// their keys will not match.
    /// </summary>
    private static readonly byte[] Info = System.Text.Encoding.UTF8.GetBytes("QuillX3DH");

    /// <summary>
    /// Performs the initiator side of X3DH key agreement.
    /// Returns the shared secret and the PreKeyMessage to send to the responder.
    /// </summary>
    public static InitiationResult InitiateSession(IdentityKeyPair initiatorIdentity, PreKeyBundle responderBundle)
    {
        ArgumentNullException.ThrowIfNull(initiatorIdentity);
        ArgumentNullException.ThrowIfNull(responderBundle);

        // Verify signed prekey signature
        if (!Ed25519.Verify(responderBundle.SignedPreKey, responderBundle.SignedPreKeySignature, responderBundle.IdentityKey))
            throw new InvalidOperationException("Signed prekey signature verification failed.");

        // Convert responder identity key to X25519
        var responderIdentityX = Ed25519ToX25519.ConvertPublicKey(responderBundle.IdentityKey);

        // Generate ephemeral key pair
        var (ephemeralPublic, ephemeralPrivate) = X25519.GenerateKeyPair();

        // Compute four DH values
        // dh1 = DH(IK_A, SPK_B)
        var dh1 = X25519.ComputeSharedSecret(initiatorIdentity.X25519PrivateKey, responderBundle.SignedPreKey);

        // dh2 = DH(EK_A, IK_B)
        var dh2 = X25519.ComputeSharedSecret(ephemeralPrivate, responderIdentityX);

        // dh3 = DH(EK_A, SPK_B)
        var dh3 = X25519.ComputeSharedSecret(ephemeralPrivate, responderBundle.SignedPreKey);

        // dh4 = DH(EK_A, OPK_B) if one-time prekey is available
        byte[]? dh4 = null;
        // The result depends on whether this key is present. The responder must then receive a
        // matching one-time private key, or the two sides derive different secrets.
        if (responderBundle.OneTimePreKey != null)
        {
            dh4 = X25519.ComputeSharedSecret(ephemeralPrivate, responderBundle.OneTimePreKey);
        }

        // Combine DH outputs: SK = dh1 || dh2 || dh3 [|| dh4]
        var sharedSecret = CombineAndDerive(dh1, dh2, dh3, dh4);

        // Zero out intermediate secrets
        ConstantTime.ZeroMemory(ephemeralPrivate);
        // The arrays are cleared only on the normal path. If any step above throws, they are left
        // as they are.
        ConstantTime.ZeroMemory(dh1);
        ConstantTime.ZeroMemory(dh2);
        ConstantTime.ZeroMemory(dh3);
        if (dh4 != null)
            ConstantTime.ZeroMemory(dh4);
        // ephemeralPublic is returned and not cleared, because the responder needs it.
        ConstantTime.ZeroMemory(responderIdentityX);

        // sharedSecret is returned to the caller, who owns it and is responsible for clearing it.
        return new InitiationResult(
            sharedSecret,
            ephemeralPublic,
            responderBundle.OneTimePreKeyId);
    }

    /// <summary>
    /// Performs the responder side of X3DH key agreement.
    /// </summary>
    public static byte[] ProcessInitiation(
        IdentityKeyPair responderIdentity,
        SignedPreKey signedPreKey,
        OneTimePreKey? oneTimePreKey,
        byte[] initiatorIdentityKey,
        byte[] initiatorEphemeralKey)
    {
        // oneTimePreKey is allowed to be null here. It must be null exactly when the initiator had
        // no one-time key, or the derived secrets will differ.
        ArgumentNullException.ThrowIfNull(responderIdentity);
        ArgumentNullException.ThrowIfNull(signedPreKey);
        ArgumentNullException.ThrowIfNull(initiatorIdentityKey);
        ArgumentNullException.ThrowIfNull(initiatorEphemeralKey);

        // This throws ArgumentException if the initiator identity key is not 32 bytes.
        var initiatorIdentityX = Ed25519ToX25519.ConvertPublicKey(initiatorIdentityKey);

        // dh1 = DH(SPK_B, IK_A)
        var dh1 = X25519.ComputeSharedSecret(signedPreKey.PrivateKey, initiatorIdentityX);

        // dh2 = DH(IK_B, EK_A)
        var dh2 = X25519.ComputeSharedSecret(responderIdentity.X25519PrivateKey, initiatorEphemeralKey);

        // dh3 = DH(SPK_B, EK_A)
        var dh3 = X25519.ComputeSharedSecret(signedPreKey.PrivateKey, initiatorEphemeralKey);

        // dh4 = DH(OPK_B, EK_A) if one-time prekey was used
        byte[]? dh4 = null;
        if (oneTimePreKey != null)
        {
            dh4 = X25519.ComputeSharedSecret(oneTimePreKey.PrivateKey, initiatorEphemeralKey);
        }

        // The DH values go in the same order as on the initiator side, dh1, dh2, dh3, then dh4,
        // and the order determines the output. Each pair computes the same value from opposite
        // ends, for example DH(SPK_B, IK_A) equals DH(IK_A, SPK_B).
        var sharedSecret = CombineAndDerive(dh1, dh2, dh3, dh4);

        // Zero out intermediate secrets
        ConstantTime.ZeroMemory(dh1);
        ConstantTime.ZeroMemory(dh2);
        ConstantTime.ZeroMemory(dh3);
        if (dh4 != null)
            ConstantTime.ZeroMemory(dh4);
        ConstantTime.ZeroMemory(initiatorIdentityX);

        return sharedSecret;
    }

    /// <summary>
    /// Input is three or four 32-byte DH outputs, so the input key material is 96 or 128 bytes and
    /// the output is 32 bytes.
    /// </summary>
    private static byte[] CombineAndDerive(byte[] dh1, byte[] dh2, byte[] dh3, byte[]? dh4)
    {
        int totalLength = dh1.Length + dh2.Length + dh3.Length + (dh4?.Length ?? 0);
        var combined = new byte[totalLength];
        int offset = 0;

        Buffer.BlockCopy(dh1, 0, combined, offset, dh1.Length);
        offset += dh1.Length;

        Buffer.BlockCopy(dh2, 0, combined, offset, dh2.Length);
        offset += dh2.Length;

        Buffer.BlockCopy(dh3, 0, combined, offset, dh3.Length);
        offset += dh3.Length;

        if (dh4 != null)
        {
            Buffer.BlockCopy(dh4, 0, combined, offset, dh4.Length);
        }

        // Derive final shared secret using HKDF
        // Use a zero salt since we're using the X3DH shared output as IKM
        var salt = new byte[32];
        // An all-zero 32-byte salt produces the same result as HKDF with no salt, because HMAC
        // pads the key to the hash block size.
        var output = HkdfSha256.DeriveKey(combined, salt, Info, 32);

        // Zero out combined secret
        ConstantTime.ZeroMemory(combined);

        return output;
    }

    /// <summary>Result of the X3DH initiation process.</summary>
    public sealed class InitiationResult
    {
        /// <summary>32-byte shared secret derived from the X3DH DH exchange.</summary>
        public byte[] SharedSecret { get; }

        /// <summary>Ephemeral public key that the responder needs to complete the exchange.</summary>
        public byte[] EphemeralPublicKey { get; }

        /// <summary>ID of the one-time prekey used, if any.</summary>
        public uint? UsedOneTimePreKeyId { get; }

        /// <summary>
        /// The arrays are stored as given, and no null checks are done.
        /// </summary>
        public InitiationResult(byte[] sharedSecret, byte[] ephemeralPublicKey, uint? usedOneTimePreKeyId)
        {
            SharedSecret = sharedSecret;
            EphemeralPublicKey = ephemeralPublicKey;
            UsedOneTimePreKeyId = usedOneTimePreKeyId;
        }
    }
}
