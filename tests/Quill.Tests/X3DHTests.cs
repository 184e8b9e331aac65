/*
 * Tests the X3DH handshake and the binary encoding of its messages. Alice and Bob's keys are
 * static and shared by every test. BobBundle builds Bob's published bundle, with or without the
 * one-time pre-key and with an optional replacement signature. The last tests serialize
 * PreKeyMessage and EncryptedMessage, deserialize them, and check each field, including a length
 * prefix that claims more bytes than are present.
 */
using Quill.Crypto.Protocol;
using Quill.Crypto.X3DH;

namespace Quill.Tests;

public class X3DHTests
{
    private static readonly IdentityKeyPair Alice = IdentityKeyPair.Generate();
    private static readonly IdentityKeyPair Bob = IdentityKeyPair.Generate();
    private static readonly SignedPreKey BobSignedPreKey = SignedPreKey.Generate(1, Bob.PrivateKey);
    private static readonly OneTimePreKey BobOneTimePreKey = OneTimePreKey.Generate(5);

    /// <summary>
    /// Passing a signature replaces the real one; without a one-time pre-key, both its id and its
    /// public key are null.
    /// </summary>
    private static PreKeyBundle BobBundle(bool withOneTimePreKey, byte[]? signature = null) => new(
        Bob.PublicKey,
        BobSignedPreKey.Id,
        BobSignedPreKey.PublicKey,
        signature ?? BobSignedPreKey.Signature,
        withOneTimePreKey ? BobOneTimePreKey.Id : null,
        withOneTimePreKey ? BobOneTimePreKey.PublicKey : null);

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void InitiatorAndResponder_DeriveTheSameSecret(bool withOneTimePreKey)
    {
        var result = X3DHProtocol.InitiateSession(Alice, BobBundle(withOneTimePreKey));
        // The responder needs only Alice's identity public key and the ephemeral key from the
        // initiation result, plus its own private pre-keys.
        var responderSecret = X3DHProtocol.ProcessInitiation(
            Bob, BobSignedPreKey, withOneTimePreKey ? BobOneTimePreKey : null, Alice.PublicKey, result.EphemeralPublicKey);

        Assert.Equal(32, result.SharedSecret.Length);
        Assert.Equal(result.SharedSecret, responderSecret);
        // UsedOneTimePreKeyId reports the consumed key id, or null when the bundle had none.
        Assert.Equal(withOneTimePreKey ? BobOneTimePreKey.Id : null, result.UsedOneTimePreKeyId);
    }

    [Fact]
    public void BundleWithBadSignature_IsRefused()
    {
        // Clone first, because the signature belongs to the static pre-key that other tests use.
        var signature = (byte[])BobSignedPreKey.Signature.Clone();
        signature[0] ^= 1;

        // InitiateSession checks the signed pre-key signature and throws when it does not verify.
        Assert.Throws<InvalidOperationException>(() => X3DHProtocol.InitiateSession(Alice, BobBundle(true, signature)));
    }

    [Fact]
    public void ResponderWithoutTheOneTimePreKey_DerivesADifferentSecret()
    {
        var result = X3DHProtocol.InitiateSession(Alice, BobBundle(true));
        // Leaving out the one-time pre-key on Bob's side gives a different secret, because that
        // key was part of Alice's derivation.
        var responderSecret = X3DHProtocol.ProcessInitiation(
            Bob, BobSignedPreKey, null, Alice.PublicKey, result.EphemeralPublicKey);

        Assert.NotEqual(result.SharedSecret, responderSecret);
    }

    [Theory]
    [InlineData(7u)]
    [InlineData(null)]
    public void PreKeyMessage_RoundTrips(uint? oneTimePreKeyId)
    {
        // The arguments are the identity key, ephemeral key, signed pre-key id 9, the one-time id
        // under test, and the ciphertext.
        var message = new PreKeyMessage(Alice.PublicKey, new byte[] { 1, 2, 3 }, 9, oneTimePreKeyId, new byte[] { 4, 5 });

        var copy = PreKeyMessage.Deserialize(message.Serialize());

        Assert.Equal(message.SenderIdentityKey, copy.SenderIdentityKey);
        Assert.Equal(message.EphemeralPublicKey, copy.EphemeralPublicKey);
        Assert.Equal(9u, copy.SignedPreKeyId);
        Assert.Equal(oneTimePreKeyId, copy.OneTimePreKeyId);
        Assert.Equal(message.InitialCiphertext, copy.InitialCiphertext);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EncryptedMessage_RoundTrips(bool preKey)
    {
        // Regular messages carry no ephemeral key and no one-time id; pre-key messages carry both.
        var message = new EncryptedMessage(
            preKey ? MessageType.PreKey : MessageType.Regular,
            Alice.PublicKey,
            preKey ? new byte[] { 1, 2, 3 } : null,
            preKey ? 7u : null,
            9,
            new byte[] { 6 },
            new byte[] { 4, 5 });

        var copy = EncryptedMessage.Deserialize(message.Serialize());

        Assert.Equal(message.Type, copy.Type);
        Assert.Equal(message.SenderIdentityKey, copy.SenderIdentityKey);
        Assert.Equal(message.EphemeralKey, copy.EphemeralKey);
        Assert.Equal(message.OneTimePreKeyId, copy.OneTimePreKeyId);
        Assert.Equal(9u, copy.SignedPreKeyId);
        Assert.Equal(message.HeaderBytes, copy.HeaderBytes);
        Assert.Equal(message.Ciphertext, copy.Ciphertext);
    }

    [Fact]
    public void LengthPrefixBeyondTheData_ReadsOnlyTheBytesPresent()
    {
        var preKey = new PreKeyMessage(Alice.PublicKey, new byte[] { 1, 2, 3 }, 9, null, new byte[] { 4, 5 }).Serialize();
        var regular = new EncryptedMessage(MessageType.Regular, Alice.PublicKey, null, null, 9, new byte[] { 6 }, new byte[] { 4, 5 }).Serialize();
        // The 2-byte ciphertext comes last, after its 4-byte little-endian length, so offset
        // Length - 6 is where that length starts; it is overwritten with int.MaxValue.
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(preKey.AsSpan(preKey.Length - 6), int.MaxValue);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(regular.AsSpan(regular.Length - 6), int.MaxValue);

        // Deserialize must clamp to the 2 bytes actually present instead of throwing or reading
        // past the end.
        Assert.Equal(new byte[] { 4, 5 }, PreKeyMessage.Deserialize(preKey).InitialCiphertext);
        Assert.Equal(new byte[] { 4, 5 }, EncryptedMessage.Deserialize(regular).Ciphertext);
    }
}
