/*
 * Carries the identity key, a signed prekey with its signature and id, and a list of one-time
 * prekeys that is empty by default.
 */
namespace Quill.Shared.Models;

public sealed class UploadPreKeysRequest
{
    public byte[] IdentityKey { get; set; } = Array.Empty<byte>();
    public byte[] SignedPreKey { get; set; } = Array.Empty<byte>();
    public byte[] SignedPreKeySignature { get; set; } = Array.Empty<byte>();
    public uint SignedPreKeyId { get; set; }
    public List<PreKeyDto> OneTimePreKeys { get; set; } = new();
}
