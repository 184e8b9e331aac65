using System.Text;
using System.Text.Json;
using Quill.Crypto.KeyManagement;
using Quill.Crypto.Primitives;
using Quill.Crypto.X3DH;
using Quill.Shared.Models;

// Bob publishes his keys, Alice opens a session with a first message, Bob reads it.
// The server's part is played in memory.
if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project examples/Quill.Example -- \"some text\"");
    return 1;
}

// Bob: identity, signed prekey and three one-time prekeys, uploaded as his published bundle.
var bob = IdentityKeyPair.Generate();
var bobSignedPreKey = SignedPreKey.Generate(1, bob.PrivateKey);
var bobOneTimePreKeys = new[] { OneTimePreKey.Generate(1), OneTimePreKey.Generate(2), OneTimePreKey.Generate(3) };
var bobBundle = new KeyBundle(
    bob.PublicKey,
    bobSignedPreKey.Id,
    bobSignedPreKey.PublicKey,
    bobSignedPreKey.Signature,
    bobOneTimePreKeys.Select(k => (k.Id, k.PublicKey)).ToList());
var uploadJson = JsonSerializer.Serialize(new UploadPreKeysRequest
{
    IdentityKey = bobBundle.IdentityPublicKey,
    SignedPreKey = bobBundle.SignedPreKeyPublic,
    SignedPreKeySignature = bobBundle.SignedPreKeySignature,
    SignedPreKeyId = bobBundle.SignedPreKeyId,
    OneTimePreKeys = bobBundle.OneTimePreKeys.Select(k => new PreKeyDto { Id = k.Id, PublicKey = k.PublicKey }).ToList(),
});

// Server: hands Alice Bob's signed prekey and his first one-time prekey.
var upload = JsonSerializer.Deserialize<UploadPreKeysRequest>(uploadJson)!;
var bundleDto = new PublicKeyBundleDto
{
    UserId = "bob",
    IdentityKey = upload.IdentityKey,
    SignedPreKey = upload.SignedPreKey,
    SignedPreKeySignature = upload.SignedPreKeySignature,
    SignedPreKeyId = upload.SignedPreKeyId,
    OneTimePreKeyId = upload.OneTimePreKeys[0].Id,
    OneTimePreKey = upload.OneTimePreKeys[0].PublicKey,
};

// Alice: X3DH with Bob's bundle, then the first message under the shared secret.
var alice = IdentityKeyPair.Generate();
var initiation = X3DHProtocol.InitiateSession(alice, new PreKeyBundle(
    bundleDto.IdentityKey,
    bundleDto.SignedPreKeyId,
    bundleDto.SignedPreKey,
    bundleDto.SignedPreKeySignature,
    bundleDto.OneTimePreKeyId,
    bundleDto.OneTimePreKey));
var firstMessage = new PreKeyMessage(
    alice.PublicKey,
    initiation.EphemeralPublicKey,
    bundleDto.SignedPreKeyId,
    initiation.UsedOneTimePreKeyId,
    Aes256Gcm.Encrypt(Encoding.UTF8.GetBytes(args[0]), initiation.SharedSecret));
var envelopeJson = JsonSerializer.Serialize(new EncryptedMessageDto
{
    MessageId = Guid.NewGuid().ToString(),
    SenderId = "alice",
    RecipientId = bundleDto.UserId,
    EncryptedPayload = firstMessage.Serialize(),
    Timestamp = DateTime.UtcNow,
    IsPreKeyMessage = true,
});

// Bob: finds his prekeys by the ids in the message, derives the same secret and decrypts.
var envelope = JsonSerializer.Deserialize<EncryptedMessageDto>(envelopeJson)!;
var received = PreKeyMessage.Deserialize(envelope.EncryptedPayload);
var signedPreKey = new[] { bobSignedPreKey }.Single(k => k.Id == received.SignedPreKeyId);
var oneTimePreKey = bobOneTimePreKeys.SingleOrDefault(k => k.Id == received.OneTimePreKeyId);
var sharedSecret = X3DHProtocol.ProcessInitiation(
    bob, signedPreKey, oneTimePreKey, received.SenderIdentityKey, received.EphemeralPublicKey);
var text = Encoding.UTF8.GetString(Aes256Gcm.Decrypt(received.InitialCiphertext, sharedSecret));

Console.WriteLine($"Bob used one-time prekey {received.OneTimePreKeyId} and read: {text}");
return 0;
