/*
 * Carries a user's public identity key, a signed prekey with its signature and id, and an optional
 * one-time prekey whose id and bytes may both be null.
 */
namespace Quill.Shared.Models;

public sealed class PublicKeyBundleDto
{
    public string UserId { get; set; } = string.Empty;
    public byte[] IdentityKey { get; set; } = Array.Empty<byte>();
    public byte[] SignedPreKey { get; set; } = Array.Empty<byte>();
    public byte[] SignedPreKeySignature { get; set; } = Array.Empty<byte>();
    public uint SignedPreKeyId { get; set; }
    public uint? OneTimePreKeyId { get; set; }
    public byte[]? OneTimePreKey { get; set; }
}
