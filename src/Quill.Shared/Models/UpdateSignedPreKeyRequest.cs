/*
 * Carries a signed prekey, its signature and its unsigned numeric id.
 */
namespace Quill.Shared.Models;

public sealed class UpdateSignedPreKeyRequest
{
    public byte[] SignedPreKey { get; set; } = Array.Empty<byte>();
    public byte[] SignedPreKeySignature { get; set; } = Array.Empty<byte>();
    public uint SignedPreKeyId { get; set; }
}
